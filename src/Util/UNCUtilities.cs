using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace Telrevex.Util
{
	public class UNCUtilities
	{

        [DllImport("mpr.dll")] 
		[return: MarshalAs(UnmanagedType.U4)]
		static private extern int WNetGetUniversalName(
			string lpLocalPath,
			[MarshalAs(UnmanagedType.U4)] int dwInfoLevel,
			IntPtr lpBuffer,
			[MarshalAs(UnmanagedType.U4)] ref int lpBufferSize);

		[DllImport("mpr.dll", CharSet = CharSet.Auto)] 
		[return: MarshalAs(UnmanagedType.U4)] 
		static private extern int WNetGetConnection( 
			[MarshalAs(UnmanagedType.LPTStr)] string localName, 
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, 
			ref int dwInfoLevel ); 

		const int UNIVERSAL_NAME_INFO_LEVEL = 0x00000001;
		const int REMOTE_NAME_INFO_LEVEL = 0x00000002;
		const int ERROR_MORE_DATA = 234;
		const int NOERROR = 0;

		/// <summary>
		/// Returns the remote name for a mapped drive such as "Z:", or "" on errors other than a
		/// too-small buffer.
		/// </summary>
		public static string GetVolumeUNC(string volumeLetter)
		{
			int lpBuffSize;

			//Use a string builder for the buffer because we have to
			//call twice.  Insures correct amount of memory is allocated.
			int maxPath = 260;
			StringBuilder sb = new StringBuilder(maxPath);
            // maxPath is the buffer size in characters passed to the call; the API overwrites it
            // with the needed size only when it returns ERROR_MORE_DATA.
            int rc = WNetGetConnection(volumeLetter, sb, ref maxPath);

			if(rc == NOERROR)
			{
				return sb.ToString();
			}
			else if(rc == ERROR_MORE_DATA)
			{
				//Re-trieve with size of the string
				lpBuffSize = maxPath;
				sb.EnsureCapacity(lpBuffSize);

                rc = WNetGetConnection(volumeLetter, sb, ref lpBuffSize);
				return sb.ToString();
			}
			else if(rc != NOERROR)
			{
				Console.WriteLine("Some error happened in GetVolumeUNC("+volumeLetter+")");
				return "";
			}
			else
			{
				return "";
			}
		}

        public static void Main()
		{
			//Buffer, allocated with max windows path length
			char[] lpBuff = new char[260];
			int lpBuffSize;

			//Use a string builder for the buffer because we have to
			//call twice.  Insures correct amount of memory is allocated.
			int maxPath = 260;
			StringBuilder sb = new StringBuilder(maxPath);
			int rc = WNetGetConnection("z:", sb, ref maxPath);

			if(rc == ERROR_MORE_DATA)
			{
				//Re-trieve with size of the string
				lpBuffSize = maxPath;
				sb.EnsureCapacity(lpBuffSize);

				rc = WNetGetConnection("z:", sb, ref lpBuffSize);
			}

			if(rc != NOERROR)
				Console.WriteLine("Some error happened!!");

			if (Directory.Exists("z:\\abel"))
				Console.WriteLine("Exists!!");
		}
	}
}
