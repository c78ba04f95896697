/*
 * Exercises UNCAuthenticator connections and UNCUtilities.GetVolumeUNC. Each authenticator gets a
 * silent logger and an install directory, either the test output folder from MapdrvDirectory or a
 * missing path. The share tests read the application's subkey under the HKLM Connections path and
 * delete it in finally. The mount test compares GetVolumeUNC with /proc/mounts and mounts a tmpfs
 * with a long source, which needs the right to run mount.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Telrevex.UNC_Authenticator;
using Telrevex.Util;
using Telrevex.Util.Log;
using Xunit;

namespace Telrevex.Tests
{
	public class UNCAuthenticatorTests
	{
		/// <summary>
		/// Subkeys under this path are named by the application ID given to the constructor, such
		/// as backendshare.
		/// </summary>
		private const string Connections = @"software\Evritra\MND\";
		private const string Share = @"\\fileserver\packages";

		private static UNCAuthenticator Authenticator(UNCAuthenticator authenticator, string installDirectory)
		{
			authenticator.Logger = new NullLogger();
			authenticator.InstallDirectory = installDirectory;
			return authenticator;
		}

		private static string MapdrvDirectory
		{
			// Trims any trailing slashes or backslashes and then adds exactly one platform
			// separator, so the result ends in a single separator either way.
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar; }
		}

		[Fact]
		public void AnExistingLocalFolderConnectsWithoutMapdrv()
		{
			// An existing local folder connects without mapdrv, so the missing install directory
			// does not matter, and Disconnect returns 0.
			UNCAuthenticator authenticator = Authenticator(
				new UNCAuthenticator("backendlocal", Path.GetTempPath()), "/no/such/mapdrv/folder/");
			authenticator.Connect();
			Assert.Equal(0, authenticator.Disconnect());
		}

		[Fact]
		public void BadNamesAreRefused()
		{
			// A missing folder fails in Connect with ConnectionFailureException. A null
			// application ID already fails in the constructor.
			UNCAuthenticator authenticator = Authenticator(new UNCAuthenticator("backendbad", "/no/such/folder"), MapdrvDirectory);
			Assert.Throws<ConnectionFailureException>(() => authenticator.Connect());
			Assert.Throws<NullReferenceApplicationIDException>(() => new UNCAuthenticator(null, Share));
		}

		[Fact]
		public void AShareWithCredentialsIsStoredAndConnectedThroughMapdrv()
		{
			UNCAuthenticator authenticator = Authenticator(
				new UNCAuthenticator("backendshare", Share, "bob", "secret pass"), MapdrvDirectory);
			try
			{
				authenticator.Connect();
				using(RegistryKey key = Registry.LocalMachine.OpenSubKey(Connections + "backendshare"))
				{
					Assert.Equal(Share, key.GetValue("unc"));
					// The password is read back from the registry exactly as it was given, space
					// included.
					Assert.Equal("secret pass", key.GetValue("pwd"));
				}
				Assert.Equal(0, authenticator.Disconnect());
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(Connections + "backendshare", false);
			}
		}

		[Fact]
		public void AnImportCopiesAStoredConnectionOfTheSameShare()
		{
			const string importedShare = @"\\fileserver\imported";
			try
			{
				// The first Connect stores carol's credentials under backendstored. With
				// RunFromImport set, the second authenticator, given only the same share, gets
				// that user copied into its own key.
				Authenticator(new UNCAuthenticator("backendstored", importedShare, "carol", "stored pass"), MapdrvDirectory).Connect();
				UNCAuthenticator import = Authenticator(new UNCAuthenticator("backendimported", importedShare), MapdrvDirectory);
				import.RunFromImport = true;
				import.Connect();
				using(RegistryKey key = Registry.LocalMachine.OpenSubKey(Connections + "backendimported"))
				{
					Assert.Equal(importedShare, key.GetValue("unc"));
					Assert.Equal("carol", key.GetValue("user"));
				}
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(Connections + "backendstored", false);
				Registry.LocalMachine.DeleteSubKeyTree(Connections + "backendimported", false);
			}
		}

		[Fact]
		public void AShareWithoutAUserFailsWhenTheDialogIsOff()
		{
			// An empty user and password fail with ConnectionFailureException.
			UNCAuthenticator authenticator = Authenticator(new UNCAuthenticator("backendnouser", Share, "", ""), MapdrvDirectory);
			Assert.Throws<ConnectionFailureException>(() => authenticator.Connect());
		}

		[Fact]
		public void GetVolumeUNCGivesTheSourceOfAMountPoint()
		{
			string source = null;
			foreach(string line in File.ReadAllLines("/proc/mounts"))
				if(line.Split(' ')[1] == "/proc")
					source = line.Split(' ')[0];
			Assert.Equal(source, UNCUtilities.GetVolumeUNC("/proc"));
			// A path that is no mount point yields an empty result rather than null.
			Assert.Equal("", UNCUtilities.GetVolumeUNC("/no/such/mount"));

			// A source longer than the first buffer takes GetVolumeUNC's second call.
			string mountPoint = TestFolder.Create();
			string longSource = new string('s', 300);
			// Mounting needs root rights. A nonzero exit code fails the test here, before the try,
			// so no unmount is attempted.
			Assert.Equal(0, Run("mount", "-t tmpfs " + longSource + " " + mountPoint));
			try
			{
				Assert.Equal(longSource, UNCUtilities.GetVolumeUNC(mountPoint));
			}
			finally
			{
				// Unmounts first, because the mount point cannot be deleted while a file system is
				// mounted on it.
				Run("umount", mountPoint);
				Directory.Delete(mountPoint);
			}
		}

		private static int Run(string program, string arguments)
		{
			// With UseShellExecute off, the program runs directly and ExitCode is that of mount or
			// umount.
			using(Process process = Process.Start(new ProcessStartInfo(program, arguments) {UseShellExecute = false}))
			{
				process.WaitForExit();
				return process.ExitCode;
			}
		}
	}
}
