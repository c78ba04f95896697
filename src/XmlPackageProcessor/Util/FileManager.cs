using System;
using System.IO;
using System.Security.Cryptography;

namespace Telrevex.XmlPackageProcessor.Util
{
	/// <summary>
	/// Helper methods to read file information.
	/// </summary>
	
	internal class FileManager
	{
		/// <summary>
		/// Get the file size in bytes. If there is any error getting the file
		/// size, returns zero.
		/// 
		/// </summary>
		/// <param name="filePath">absolute path to the file</param>
		/// <returns>file size in bytes. 0 if any problem happens reading the file.</returns>
		public static long GetSize(string filePath)
		{
			// Any failure, including a missing file, gives 0, so 0 cannot tell an empty file from
			// an error.
			long size;
			try{
				FileInfo fi = new FileInfo(filePath);
				size = fi.Length;
			}
			catch(Exception){
				size = 0;
			}
		
			return size;
		}

		/// <summary>
		/// Get's the SHA1 string version of the file
		/// </summary>
		/// <param name="filePath">absolute path to the file</param>
		/// <returns>file's sha1 in string format</returns>
		public static string GetSHA1(string filePath)
		{
			// Stays null on any failure.
			string sha1 = null;
			try
			{
				byte[] hash;
				using (FileStream fs = new FileStream(filePath, 
					FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					SHA1CryptoServiceProvider crypt = new SHA1CryptoServiceProvider();

					hash = crypt.ComputeHash(fs);
				}
				      
				sha1 = BitConverter.ToString(hash);
				// Uppercase hex with the dashes removed: 40 characters for the 20-byte SHA-1.
				sha1 = sha1.Replace("-","");
				
			}
			catch(Exception){
				
			}
			return sha1;
		}

		/// <summary>
		/// Check if the specified file exists on the file system
		/// </summary>
		/// <param name="filePath">the file path to check if it exists</param>
		/// <returns>true is the file exists. false if it does not exists</returns>
		public static bool FileExists(string filePath)
		{
			// Returns false rather than throwing when the file is missing.
			FileInfo fi = new FileInfo(filePath);
			return fi.Exists;
		}

	}
}
