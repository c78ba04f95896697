/*
 * Unit tests for the static helpers in Telrevex.Util: SHA-1 file hashing, typed registry reads and
 * their fallbacks, case-aware compare, WOW64 path and key redirection, OS width, free disk space,
 * process lookup, and CertificateValidator's name matching. Tests that change the static
 * CertificateValidator.certificates save the old value first and restore it in finally. The
 * assembly-wide switch that turns off parallel test runs keeps them from racing on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Telrevex.Util;
using Xunit;

namespace Telrevex.Tests
{
	public class UtilityTests
	{
		/// <summary>Self-signed certificates with the subjects O=Sample vendor, CN=updates.vendor.example
		/// and O=Sample other, CN=updates.other.example.</summary>
		private const string VendorCertificate = "MIIByjCCAW+gAwIBAgIUYne4xTjtuIE0dSkpvxw5VL/6NF8wCgYIKoZIzj0EAwIwOTEWMBQGA1UECgwNU2FtcGxlIHZlbmRvcjEfMB0GA1UEAwwWdXBkYXRlcy52ZW5kb3IuZXhhbXBsZTAgFw0yNjEyMTQwMDQ1MjZaGA8yMTI2MTEyMDAwNDUyNlowOTEWMBQGA1UECgwNU2FtcGxlIHZlbmRvcjEfMB0GA1UEAwwWdXBkYXRlcy52ZW5kb3IuZXhhbXBsZTBZMBMGByqGSM49AgEGCCqGSM49AwEHA0IABA0mRPUA2gHspEP0Aj4o8CpOT27zkRJhqRvUK6qAxOXT7evzttt7mdhLf2Alx1d9x7Jms3MvPJti1N3wsHpeoD2jUzBRMB0GA1UdDgQWBBQZ5r9WE3/WVNceOM+ClYeoBsRBojAfBgNVHSMEGDAWgBQZ5r9WE3/WVNceOM+ClYeoBsRBojAPBgNVHRMBAf8EBTADAQH/MAoGCCqGSM49BAMCA0kAMEYCIQDVwgGx+yASQISn1+mZWRlGFFbeA/TkRNBt2vQe0HLVRAIhAO3CvUkFi4hpyVnpTW9bJIuC0Odr2DbVTOHhmBeoDTff";
		private const string OtherCertificate = "MIIBxTCCAWugAwIBAgIUKccEVydum/86hhkStOdOOB3cQf0wCgYIKoZIzj0EAwIwNzEVMBMGA1UECgwMU2FtcGxlIG90aGVyMR4wHAYDVQQDDBV1cGRhdGVzLm90aGVyLmV4YW1wbGUwIBcNMjYxMjE0MDA0NTI2WhgPMjEyNjExMjAwMDQ1MjZaMDcxFTATBgNVBAoMDFNhbXBsZSBvdGhlcjEeMBwGA1UEAwwVdXBkYXRlcy5vdGhlci5leGFtcGxlMFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEmhy98fonIO8QRYDAXOH/ttDODc5FAsOYoU+4apxPXjFansXQgaa9Rn9w2DZdj4/dPeh+SVHWvkD3I3GSFIBtSqNTMFEwHQYDVR0OBBYEFJtcHmGJ1iWgMOx6kXhjUY/8eAbZMB8GA1UdIwQYMBaAFJtcHmGJ1iWgMOx6kXhjUY/8eAbZMA8GA1UdEwEB/wQFMAMBAf8wCgYIKoZIzj0EAwIDSAAwRQIgD5NebKL0h5U9eQp1KmD9Api2vTl12rJsNs4s8x4HBpwCIQDsbzwt2WNYWPyC4EbUP0dSzNNZsU/X7wMsX73yj25DoQ==";

		[Fact]
		public void GetCrcGivesTheSha1OfAFile()
		{
			string file = Path.GetTempFileName();
			byte[] content = {1, 2, 3, 4};
			File.WriteAllBytes(file, content);

			// Expects the same form as the descriptor CRC field: uppercase hex without dashes.
			Assert.Equal(BitConverter.ToString(SHA1.Create().ComputeHash(content)).Replace("-", ""), CrcGenerator.GetCrc(file));
			File.Delete(file);
		}

		[Fact]
		public void RegistryUtilitiesReadEachTypeOfValue()
		{
			// Created under HKCU so no admin rights are needed, and deleted again in finally.
			string path = @"Software\TelrevexTests";
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
			{
				key.SetValue("sz", "text");
				key.SetValue("szm", new string[] {"a", "b"});
				key.SetValue("binary", new byte[] {7, 8});
				key.SetValue("dword", 42, RegistryValueKind.DWord);
			}
			try
			{
				RegistryUtilities.REGUTIL_KEYS hkcu = RegistryUtilities.REGUTIL_KEYS.HKCU;
				Assert.Equal("text", RegistryUtilities.ReadSZ(hkcu, path, "sz"));
				Assert.Equal(new string[] {"a", "b"}, RegistryUtilities.ReadSZM(hkcu, path, "szm"));
				Assert.Equal(new byte[] {7, 8}, RegistryUtilities.ReadBinary(hkcu, path, "binary"));
				Assert.Equal(42, RegistryUtilities.ReadDWORD(hkcu, path, "dword"));

				// A missing value gives null for strings and string lists and int.MinValue for
				// DWORDs. A value of the wrong type gives an empty string for ReadSZ, null for
				// ReadBinary and int.MinValue for ReadDWORD.
				Assert.Null(RegistryUtilities.ReadSZ(hkcu, path, "missing"));
				Assert.Null(RegistryUtilities.ReadSZM(hkcu, path, "missing"));
				Assert.Equal(int.MinValue, RegistryUtilities.ReadDWORD(hkcu, path, "missing"));
				Assert.Equal("", RegistryUtilities.ReadSZ(hkcu, path, "dword"));
				Assert.Null(RegistryUtilities.ReadBinary(hkcu, path, "sz"));
				Assert.Equal(int.MinValue, RegistryUtilities.ReadDWORD(hkcu, path, "sz"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(path);
			}
		}

		[Fact]
		public void CompareWithAndWithoutCase()
		{
			Assert.True(StringUtilities.Compare("Setup.EXE", "setup.exe", true));
			Assert.False(StringUtilities.Compare("Setup.EXE", "setup.exe", false));
		}

		[Fact]
		public void RedirectionMapsASegmentMetOnceAndNotTwice()
		{
			// A SysWOW64 segment with spaces around it still maps to system32. Two such segments
			// in a row are left unchanged.
			Assert.Equal(@"c:\windows\system32\drivers\a.sys", Wow6432.driverRedirection(@"c:\windows\ SysWOW64 \drivers\a.sys"));
			Assert.Equal(@"c:\syswow64\syswow64\a.sys", Wow6432.driverRedirection(@"c:\syswow64\syswow64\a.sys"));
			// Program Files (x86) maps to program files. The expected results are lower case apart
			// from the hive name HKEY_LOCAL_MACHINE.
			Assert.Equal(@"c:\program files\vendor\a.exe", Wow6432.programRedirection(@"c:\Program Files (x86)\vendor\a.exe"));
			Assert.Equal(@"HKEY_LOCAL_MACHINE\software\vendor", Wow6432.registryRedirection(@"HKEY_LOCAL_MACHINE\software\Wow6432Node\vendor"));
			// As with SysWOW64, a doubled Wow6432Node segment is kept unchanged.
			Assert.Equal(@"HKLM\wow6432node\wow6432node", Wow6432.registryRedirection(@"HKLM\wow6432node\wow6432node"));
		}

		[Fact]
		public void Detect3264GivesTheAddressWidthOfTheOperatingSystem()
		{
			Assert.Equal(Environment.Is64BitOperatingSystem ? "64" : "32", Wow6432.detect3264());
		}

		[Fact]
		public void AvailableDiskSpaceOfTheRootDriveAndOfAMissingDrive()
		{
			// The root of the temp path is a drive that exists, so it reports some free space. Q:
			// is expected to report 0.
			Assert.True(DiskUtilities.AvailableDiskSpace(Path.GetPathRoot(Path.GetTempPath())) > 0);
			Assert.Equal(0, DiskUtilities.AvailableDiskSpace("Q:"));
		}

		[Fact]
		public void IsProcessRunningFindsThisProcessAndNotAMissingOne()
		{
			// The name is matched with .exe appended to the current process name.
			Assert.True(ProcessRunningUtil.IsProcessRunning(Process.GetCurrentProcess().ProcessName + ".exe"));
			Assert.False(ProcessRunningUtil.IsProcessRunning("no-such-process-4711"));
		}

		[Fact]
		public void CertificateValidatorPassesOnlyATrustedCertificateNamedForAListedServer()
		{
			string[] before = CertificateValidator.certificates;
			// certificates is static and shared, so the previous list is saved here and restored
			// in finally.
			CertificateValidator.certificates = new string[] {"vendor.example"};
			try
			{
				CertificateValidator validator = new CertificateValidator();
				X509Certificate vendor = new X509Certificate(Convert.FromBase64String(VendorCertificate));
				// A zero problem code with a certificate named under a listed host passes. A
				// nonzero code fails even for that same certificate.
				Assert.True(validator.CheckValidationResult(null, vendor, null, 0));
				Assert.False(validator.CheckValidationResult(null, vendor, null, -2146762487));
				// OtherCertificate is named for a host outside vendor.example, so it fails.
				Assert.False(validator.CheckValidationResult(null, new X509Certificate(Convert.FromBase64String(OtherCertificate)), null, 0));

				// her.example is rejected even though updates.other.example ends with those
				// characters, so a listed name has to match whole name parts. othervendor.example
				// then matches the TlsServer certificate.
				CertificateValidator.certificates = new string[] {"her.example"};
				Assert.False(validator.CheckValidationResult(null, new X509Certificate(Convert.FromBase64String(OtherCertificate)), null, 0));
				CertificateValidator.certificates = new string[] {"othervendor.example"};
				Assert.True(validator.CheckValidationResult(null, new X509Certificate(Convert.FromBase64String(TlsServer.Certificate), ""), null, 0));
			}
			finally
			{
				CertificateValidator.certificates = before;
			}
		}

		[Fact]
		public void CertificateValidatorEqualsComparesTheNamesInAnyOrder()
		{
			string[] before = CertificateValidator.certificates;
			CertificateValidator.certificates = new string[] {"vendor.example", "other.example"};
			try
			{
				// Order does not matter. A subset, a different name or null all compare unequal.
				Assert.True(CertificateValidator.Equals(new string[] {"other.example", "vendor.example"}));
				Assert.False(CertificateValidator.Equals(new string[] {"vendor.example"}));
				Assert.False(CertificateValidator.Equals(new string[] {"vendor.example", "third.example"}));
				Assert.False(CertificateValidator.Equals(null));
			}
			finally
			{
				CertificateValidator.certificates = before;
			}
		}
	}
}
