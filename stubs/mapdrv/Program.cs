// A stand-in for the maker's mapdrv program, which keeps named connections to network shares.
// It keeps each connection as values of HKEY_LOCAL_MACHINE\software\Evritra\MND\NAME, where
// UNCAuthenticator looks for them, and connects a name that holds a share and a user.
using System;
using Microsoft.Win32;

namespace Mapdrv
{
	/// <summary>
	/// mapdrv /store NAME /unc SHARE /user USER /pwd PASSWORD /timeout N /s,
	/// mapdrv /connect NAME /s [/timeout N /s] and mapdrv /disconnect NAME.
	/// </summary>
	public class Program
	{
		#region Fields
		private const string Connections = @"software\Evritra\MND\";
		private static readonly string[] Options = {"/unc", "/user", "/pwd", "/timeout", "/s"};
		#endregion

		#region Methods
		/// <summary>
		/// Runs the command; the exit code is 0 when it succeeds.
		/// </summary>
		public static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.Error.WriteLine("usage: mapdrv /store|/connect|/disconnect NAME [options]");
				return 2;
			}
			string name = args[1];
			switch(args[0].ToLowerInvariant())
			{
				case "/store":
					using(RegistryKey key = Registry.LocalMachine.CreateSubKey(Connections + name))
					{
						// Mono's argument parsing turns the leading \\ of a quoted share into \.
						key.SetValue("unc", @"\\" + (Option(args, "/unc") ?? "").TrimStart('\\'));
						key.SetValue("user", Option(args, "/user") ?? "");
						key.SetValue("pwd", Option(args, "/pwd") ?? "");
						key.SetValue("timeout", Option(args, "/timeout") ?? "");
					}
					return 0;
				case "/connect":
					using(RegistryKey key = Registry.LocalMachine.OpenSubKey(Connections + name))
					{
						if(key != null && (key.GetValue("unc") as string ?? "").Trim('\\').Length > 0 &&
							(key.GetValue("user") as string ?? "").Length > 0)
							return 0;
					}
					Console.Error.WriteLine("mapdrv: no share and user stored for " + name);
					return 1;
				case "/disconnect":
					return 0;
			}
			Console.Error.WriteLine("mapdrv: unknown command " + args[0]);
			return 2;
		}

		/// <summary>
		/// The value after an option; null when the option is missing or its value is empty.
		/// </summary>
		private static string Option(string[] args, string option)
		{
			int index = Array.IndexOf(args, option);
			if(index < 0 || index + 1 >= args.Length || Array.IndexOf(Options, args[index + 1]) >= 0)
				return null;
			return args[index + 1];
		}
		#endregion
	}
}
