/*
 * Reads registry values by root key, backslash-separated path and value name, and returns a
 * fallback instead of throwing: "" for strings, null for multi-strings and binary, int.MinValue
 * for DWORD. Every typed reader goes through Read, which opens one path segment at a time.
 */
using System;
using Microsoft.Win32;

namespace Telrevex.Util
{
	public class RegistryUtilities
	{
		public RegistryUtilities(){}

		static char[] Delimit = {'\\'};

		public enum REGUTIL_KEYS : int
		{
			HKCR,
			HKCU,
			HKLM,
			HKU,
			HKCC
		};

		/// <summary>
		/// Any value outside the enum falls back to HKEY_CURRENT_USER.
		/// </summary>
		private static RegistryKey SelectKey(REGUTIL_KEYS Key)
		{
			// There must be a better way to do this
			switch(Key)
			{
				case REGUTIL_KEYS.HKCR:
					return Registry.ClassesRoot;
				case REGUTIL_KEYS.HKCU:
					return Registry.CurrentUser;
				case REGUTIL_KEYS.HKLM:
					return Registry.LocalMachine;
				case REGUTIL_KEYS.HKU:
					return Registry.Users;
				case REGUTIL_KEYS.HKCC:
					return Registry.CurrentConfig;
				default:
					return Registry.CurrentUser;
			}
		}


		/// <summary>
		/// A missing value comes back as null, since casting null does not throw; "" is returned
		/// only when the value is not a string or the read fails.
		/// </summary>
		public static string ReadSZ(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (string)Read(Key, RegPath, KeyName);
			}
			catch (Exception)
			{
				return "";
			}
		}

		public static string[] ReadSZM(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (string[])Read(Key, RegPath, KeyName);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static byte[] ReadBinary(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (byte[])Read(Key, RegPath, KeyName);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// A missing value throws on the unboxing cast, so it also gives int.MinValue.
		/// </summary>
		public static int ReadDWORD(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (int)Read(Key, RegPath, KeyName);
			}
			catch (Exception)
			{
				return int.MinValue;
			}
		}

		/// <summary>
		/// Returns the value, or null when a path segment or the value is missing. A missing
		/// segment makes OpenSubKey return null, so the next step throws and the catch returns what
		/// has been read so far.
		/// </summary>
		private static object Read(REGUTIL_KEYS Key,
			string RegPath, string KeyName)
		{
			string[] Keys;
			object OR = null;
			RegistryKey[] ReadKey = null;

			try
			{
				// Delimit path
				Keys = RegPath.Split(Delimit);

				// Build Reg keys to read the value we are after.
				ReadKey = new RegistryKey[RegPath.Length + 1];

				// Index 0 holds the root and index i + 1 holds segment i, so "A\B" fills 1 and 2
				// and reads KeyName from 2.
				ReadKey[0] = SelectKey(Key);
				for (int i = 0; i < Keys.Length; i++)
				{
					ReadKey[i+1] = ReadKey[i].OpenSubKey(Keys[i]);
					if(i == Keys.Length-1)
						OR = ReadKey[i+1].GetValue(KeyName);
				}
			}
			catch (Exception)
			{
				return OR;
			}
			finally
			{
				// The opened subkeys are closed; the root key at 0 stays open.
				for (int i = 1; ReadKey != null && i < ReadKey.Length && ReadKey[i] != null; i++)
					ReadKey[i].Close();
			}

			return OR;
		}


		public static void Main()
		{
			// Get Install dir
			Console.WriteLine(ReadSZ(REGUTIL_KEYS.HKLM,
				@"Software\Evritra\System Update\2.0", "InstallationDir"));

			// Get seed to generate Random numbers.
			byte[] B1 = ReadBinary(REGUTIL_KEYS.HKLM,
				@"Software\Microsoft\Cryptography\RNG", "Seed");
			for(int i=0; B1 != null && i < B1.Length; i++)
				Console.WriteLine(B1[i].ToString());

		}
    }
}
