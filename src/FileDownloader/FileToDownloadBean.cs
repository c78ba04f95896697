namespace Telrevex.FileDownloader
{
	/// <summary>
	/// The most relevant information of a file to be downloaded
	/// </summary>
	public class FileToDownloadBean
	{
		#region Fields
		private string serverPath;
		private string localPath;
		private string crc;
		private long size;
		#endregion

		#region Properties
		/// <summary>Url of the file on the server</summary>
		public string ServerPath
		{
			get { return serverPath; }
			set { serverPath = value; }
		}

		/// <summary>Path where the file is written on this machine</summary>
		public string LocalPath
		{
			get { return localPath; }
			set { localPath = value; }
		}

		/// <summary>Checksum of the file</summary>
		public string CRC
		{
			get { return crc; }
			set { crc = value; }
		}

		/// <summary>Size of the file in bytes</summary>
		public long Size
		{
			get { return size; }
			set { size = value; }
		}
		#endregion
	}
}
