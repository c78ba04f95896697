namespace Telrevex.FileDownloader
{
	using Telrevex.Util.Log;

    /// <summary>
	/// This interface defines the funcionality of a FileDownloader
	/// </summary>
    public interface IFileDownloader
    {
		/// <summary>Full path of the file to be downloaded</summary>
		string Request{set;} 
		
		/// <summary>Http method</summary>
		string Method{set;}	
		
		/// <summary>Response status</summary>
		int ResponseStatus{get;}
		
		/// <summary><c>true</c> if the download procedure must allow redirects</summary>
		bool AllowRedirect{set;}
		
		/// <summary><c>true</c> if the download procedure must write an error response to an output stream</summary>
		bool WriteResponseErrorStream{set;}
		
		/// <summary>Total number of bytes of the file to be downloaded</summary>
		long TotalBytes{get; set;}
		
		/// <summary>Number of bytes downloaded so far</summary>
		long DownloadedBytes{get;}
		
		/// <summary>Different types of certificates to be accepted for authentication</summary>
		string[] Certificates{set;}
		
		/// <summary>Max number of redirects to be allowed</summary>
		int MaxRedirects{set;}
		
		/// <summary>Block size in bytes to be downloaded</summary>
		int BlockSize{set;}
		
		/// <summary>Connection settings used to download the file</summary>
		ConnectionSettings.ConnectionSettingsBean connectionSettingsBean {set;}
		
		/// <summary>A bean to store the most relevant information of the downloading file</summary>
		FileToDownloadBean fileToDownloadBean{set;}

		/// <summary>Logger to be used while dowloading the file from the repository</summary>
		ILogger Logger {get;set;}
		
		/// <summary>Add an http heder</summary>
		/// <param name="header">The header to be added</param>
		/// <param name="val">The header's value</param>
		void AddHeader(string header, string val);

		/// <summary>Gets a http header's value</summary>
		/// <param name="headerKey">The key of the header</param>
		/// <returns>The header's value</returns>
		string GetHeader(string headerKey);

		/// <summary>Starts the downloading procedure</summary>
		void StartDownload();
		
		/// <summary>Cancels the dowmloading procedure</summary>
		void CancelDownload();	
    }
}
