/*
 * Tells whether a process with a given name is running, through a WMI Win32_Process query on
 * Windows major version 6 and through the IsProcessRunning export of tools.dll otherwise.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace Telrevex.Util
{
	public class ProcessRunningUtil
	{
		[DllImport("tools.dll", EntryPoint = "IsProcessRunning")]
		public extern static bool IsProcessRunningDll(string appName);

		public ProcessRunningUtil()
		{
		}

		public static bool IsProcessRunning(string name)
		{
			String fullName;
			String procName;
			// A dot after the first character keeps the name whole for WMI and its part before the
			// dot for the DLL: "svc.exe" gives "svc.exe" and "svc", and "svc" gives "svc.exe" and
			// "svc".
			int index = name.IndexOf(".");
			if (index > 0)
			{
				fullName = name;
				procName = name.Substring(0, index);
			}
			else
			{
				fullName = name + ".exe";
				procName = name;
			}
			Version ver = Environment.OSVersion.Version;
			if (ver.Major == 6)
			{
                // Backslashes and quotes are escaped so the name stays one WQL string literal.
                using (ManagementObjectSearcher processSearch = new ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE Name = \"" + fullName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""))
				using (ManagementObjectCollection processes = processSearch.Get())
					return processes.Count > 0;
			}

			return IsProcessRunningDll(procName);
		}
		private static void Main()
		{
			Console.WriteLine(IsProcessRunning("scheduler_proxy").ToString());
		}
	}
}
