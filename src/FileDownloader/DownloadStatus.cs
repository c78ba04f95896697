namespace Telrevex.FileDownloader
{
	/// <summary>Possible download resuls</summary>
	public enum DownloadStatus
	{
		/// <summary>File downloaded</summary>
		Downloaded,
			
		/// <summary>Error downloading the file</summary>
		Failed,
			
		/// <summary>File already present in the local repository</summary>
		AlreadyDownloaded
	}
}
