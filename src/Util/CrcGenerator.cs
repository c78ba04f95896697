using System;
using System.IO;
using System.Security.Cryptography;

namespace Telrevex.Util
{
	/// <summary>
	/// Handles the crc generation
	/// </summary>
	public class CrcGenerator
	{
        /// <summary>
		/// Gets the crc of a file
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <returns>The file crc</returns>
		public static string GetCrc(string fileName)
		{
			if(fileName == null)
				throw new NullReferenceException("The file name is null");

			FileStream fileStream;
			string crc = null;

			//Encodes the file[fileStream] in sha1 
			byte[] hash;
			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

			//Gets the file stream
			fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

			//Computes the hash
			hash = sha1.ComputeHash(fileStream);

			//Closes the file stream
			fileStream.Close();

			//Changes the byte array into a string
			crc = BitConverter.ToString(hash);

			//Removes all the -
			crc = crc.Replace("-", "");
			
			return crc;
		}
        /// <summary>
		/// Public constructor
		/// </summary>
		public CrcGenerator()
		{
		}
	}
}
