using System;
using System.Collections;
using System.IO;
using System.Net;
using SocksSSLConnector;
using Telrevex.ConnectionSettings;
using Telrevex.Util;
using Telrevex.Util.Log;

namespace Telrevex.FileDownloader
{
	/// <summary>
	///	Downloads files Socks Connector
	/// </summary>
	///
	public class SocksFileDownloader:IFileDownloader
	{
		/// <summary>
		/// Formats the proxy as "socks=host:port"; for example, host h and port 1080 give
		/// "socks=h:1080". It reads connectionBean, so the connection settings must be set before
		/// StartDownload.
		/// </summary>
		private string ProxyName
		{
			get{ return string.Format("socks={0}:{1}",connectionBean.HostAddress,connectionBean.HostPort);}
		}
		/// <summary>
		/// Parses ServerPath again on every read. A path that is not an absolute URI throws
		/// UriFormatException here, inside StartDownload's try.
		/// </summary>
		private string ServerName
		{
			get
			{
				return new System.Uri(fileBean.ServerPath).Host;
			}
		}
		/// <summary>
		/// Only the path part is kept and any query string is dropped; for ".../a/b.xml?x=1" this
		/// yields "/a/b.xml".
		/// </summary>
		private string ObjectName
		{
			get
			{
				return new System.Uri(fileBean.ServerPath).AbsolutePath;
			}
		}

		/// <summary>
		/// Adds an Int64 value to the Range header field of the request.
		/// The that you want to be sent to the server. The remote server will receive the value automatically in the form 'Range: bytes='.
		/// </summary>
		public long AddRange
		{
			// The cast keeps only the low 32 bits in an unchecked context, so offsets at or above
			// 4 GiB, or negative ones, reach the connector changed.
			set{ socksConnector.AddRange((uint)value);}
		}

		const string METHOD=null;

		/// <summary>
		/// Static, so every SocksFileDownloader shares one list; setting Certificates on one
		/// instance changes validation for all.
		/// </summary>
		static string[] certificates=null;
		SocksConnector socksConnector=null;
		private int  responseStatus=0;
		private long totalBytes=0;
		private int blockSize=4096;
		private ILogger logger = null;
		private ConnectionSettingsBean connectionBean = null;
		private FileToDownloadBean fileBean = null;
		private string request = null;
		private string method=null;
		private bool allowAutoRedirect=true;
		private int maxRedirects = 6;
		private Hashtable requestHeaders = null;
		private Hashtable webResponse = null;
		private bool writeErrorStream=true;
	    /// <summary>
		/// Constructor of the SocksFileDownloader
		/// </summary>
		public SocksFileDownloader()
		{
			socksConnector=new SocksConnector();
		}
		/// <summary>
		/// Method that allows to add headers to the request
		/// </summary>
		/// <param name="header">Name of the header to be added</param>
		/// <param name="val">Value of the header to be added</param>
		public void AddHeader(string header, string val)
		{
			// The table is created on first use. Adding the same header name twice throws
			// ArgumentException from Hashtable.Add.
			if(requestHeaders == null)
				requestHeaders = new Hashtable();
			requestHeaders.Add(header,val);
		}
		
		/// <summary>
		/// Method that allows to get headers on the response
		/// </summary>
		/// <param name="headerKey">Key of the header to retrive</param>
		/// <returns></returns>
		public string GetHeader(string headerKey)
		{
			// Returns null until Download has parsed the response headers. Lookup is by exact key,
			// because the table uses the default case-sensitive comparer.
			if(webResponse != null)
				return (string)webResponse[headerKey];
			return null;
		}
			
		
		/// <summary>
		/// Method that start the download
		/// </summary>
	    public void StartDownload()
		{
			Logger.Log(Level.Info,"Starting the download process");
			try
			{
				if(fileBean==null || fileBean.ServerPath==null)
				{
					Logger.Log(Level.Severe,"The FileToDownloadBean instance is null or does not contains a Server Path");
					throw new System.NullReferenceException(string.Format("No server path specified for: {0}",fileBean.LocalPath));
				}

				if(fileBean.LocalPath==null)
				{
					Logger.Log(Level.Severe,"No directory set in the target(local) system.");
					throw new System.NullReferenceException("No local path specified for: " + fileBean.ServerPath);
				}
				// The expected size comes from the bean, not from the response.
				totalBytes=fileBean.Size;
				socksConnector.AllowAutoRedirect(allowAutoRedirect);
				// An empty local path skips directory creation. If creating the directory fails,
				// that is only logged and the download still proceeds.
				if(fileBean.LocalPath.Length > 0)
				{							
					string dirPath = Path.GetDirectoryName(fileBean.LocalPath);
					if(dirPath != null && dirPath.Length > 0 && !Directory.Exists(dirPath))
					{
						try
						{
							Directory.CreateDirectory(dirPath);
						}
						catch (Exception e)
						{
							logger.Log(Level.Warning,
								"The directory " + dirPath + " specified in the local path " +
								fileBean.LocalPath + " could not be created",e);
						}
					}
				}
				// Backslashes are turned into forward slashes before the path reaches the
				// connector.
				socksConnector.LocalPath(fileBean.LocalPath.Replace(@"\","/"));
				logger.Log(Level.Info,string.Format("Local path = {0}",fileBean.LocalPath));
				// The connector's own default method applies unless Method was set.
				if(this.method != null)
					socksConnector.Method(this.method);
				socksConnector.url=fileBean.ServerPath;
				logger.Log(Level.Info,"File to download = " + fileBean.ServerPath);
				socksConnector.ProxyName(ProxyName);
				logger.Log(Level.Info,"Proxy name = " + ProxyName);
				socksConnector.ServerName(ServerName);
				socksConnector.ObjectName(ObjectName);
				socksConnector.BlockSize(blockSize);
				socksConnector.Certificates(certificates);
				socksConnector.Request(request);
				logger.Log(Level.Info,"Requested headers = " + request);
				// The order matters: connect first, then queue the headers, then send the request
				// that carries them.
				socksConnector.SocksWebConnect();
				SetRequestHeaders();
				// Certificate and status checks run only when SocksWebRequest returns true; on
				// false, Download is still called.
				if(socksConnector.SocksWebRequest())
				{
					logger.Log(Level.Info,string.Format("Subject info {0}",socksConnector.SubjectInfo));
					if(!CertificateValidation(socksConnector.SubjectInfo))
					{
						logger.Log(Level.Severe,"Invalidate Certificates recieved from the server");
						// Handles are closed before throwing, because the catch below only logs
						// and rethrows.
						socksConnector.CloseInternetHandles();
						
						throw new CertificateValidationException("Invalidate Certificates recieved from the server");
					}
					// The status is parsed only when error streams are not written. Otherwise
					// ResponseStatus keeps its earlier value (0 at first), whatever the server
					// sent.
					if(!writeErrorStream)
					{
						try
						{
							// If the status text cannot be parsed, responseStatus keeps its
							// previous value. An initial 0 then falls outside 200..399 and counts
							// as an error.
							this.responseStatus = int.Parse(socksConnector.ResponseStatus());
						}
						catch(Exception){}
						// Any status from 200 through 399 is accepted, so redirects count as
						// success here.
						if(responseStatus < 200 || responseStatus >= 400)
						{
							socksConnector.CloseInternetHandles();
							logger.Log(Level.Warning,
								string.Format("WebResonse error. Response status: {0}",
								this.responseStatus));
							// Leaves without calling Download, so response headers are not parsed
							// and GetHeader keeps any earlier values or null.
							return;
						}
					}
				}
				Download();
			}
			catch(Exception)
			{

				logger.Log(Level.Severe,
						   "An Error ocurred while downoading the file " +
					ObjectName + " Error message = " + 
					socksConnector.GetError() + " error code = " +
					socksConnector.GetErorCode());
				// Rethrows the original exception after logging the connector's own error text and
				// code.
				throw;
			}
		}

		/// <summary>
		/// Stops downloading the file	
		/// </summary>
		public void CancelDownload()
		{
			try
			{
				if(socksConnector != null)
				{
					logger.Log(Level.Info,"Canceling the download " + 
						ObjectName);
					socksConnector.Cancel();
				}
			}
			catch(Exception e)
			{
				// Cancel failures are only logged and never reach the caller.
				logger.Log(Level.Severe,e.Message);
			}
		}


		/// <summary>
		///	Returns the status code from the response
		/// </summary>
		public int ResponseStatus
		{
			get
			{
				return responseStatus;
			}
		}
		/// <summary>
		///	weather or not to follow redirects
		/// </summary>
		/// <param name="allowAutoRedirect">Allow Redirect</param>
		public bool AllowRedirect
		{
			set{allowAutoRedirect=value;}
		}

		/// <summary>
		/// ConnectionSettingsBean of the file downloader
		/// </summary>
		public ConnectionSettingsBean connectionSettingsBean
		{
			set{connectionBean=value;}
		}

		/// <summary>
		/// FileToDownloadBean of the file downloading
		/// </summary>
		public FileToDownloadBean fileToDownloadBean
		{
			set{fileBean=value;}
		}

		/// <summary>
		///		Holds the value of a valid Http request
		/// </summary>
		public string Request
		{
			set{request=value;}
		}
		/// <summary>
		///		Method for the request. Valid values are GET and POST
		/// </summary>
		public string Method
		{
			set{method=value;}
		}

		/// <summary>
		///		Gets or Sets the value of the TotalBytes to download
		/// </summary>
	    public long TotalBytes
		{
			get{return totalBytes;}
			set{totalBytes = value;}
		}

		/// <summary>
		///		Gets the number of the downloaded bytes
		/// </summary>
		public long DownloadedBytes
		{
			get
			{
				try
				{
					if(socksConnector != null)
					return socksConnector.Progress();
				}
				catch(Exception e)
				{
					logger.Log(Level.Severe,e.Message);
				}	
				// Reports 0 when there is no connector or when Progress throws.
				return 0;
			}
		}

		/// <summary>
		///		Set the values for the certificates that will validate trust towards the
		///		server.
		/// </summary>
	    public string[] Certificates
		{
			set{certificates=value;}
		}

		/// <summary>
		///		Sets the  maximum number of redirects to follow before
		///		stoping the download
		/// </summary>
	    public int MaxRedirects
		{
			set{maxRedirects=value;}
		}
		/// <summary>
		///		Sets the blocksize that will be downloaded at a time.
		///		Large blocksizes have a more performance hit.
		/// </summary>
	    public int BlockSize
		{
			set{blockSize=value;}
		}
		/// <summary>
		///		Sets the instance of the logger to use.
		/// </summary>
		public ILogger Logger
		{
			get{return logger;}
			set{logger=value;}
		}
		/// <summary>
		///		Defines whether the response stream 
		///		from message schemas (5+) messages
		///		is written or not
		/// </summary>
		public bool WriteResponseErrorStream
		{
			set{writeErrorStream=value;}
			
		}
		
		#region P r i v a t e   M e t h o d s
		/// <summary>
		///		Performs a security check according to the defined
		///		certificates.
		///		The validation is performed over the subject info 
		///		sent by the server.
		/// </summary>
		/// <param name="certificate">Subject info of the certificate
		/// sent by the https server.
		/// </param>
		/// <returns>Whether the certificate is valid or not</returns>
		private bool CertificateValidation(string certificate)
		{
			//Looks if it is a valid server: a CN of the subject is a listed name or a host under one
			try
			{
				// Passes if any comma-separated part of the subject matches any listed name. If
				// certificates or the subject is null, the exception lands in the catch and the
				// result is false.
				foreach(string cert in certificates)
					foreach(string part in certificate.Split(','))
						if(CertificateValidator.IsNamed(part, cert))
							return true;
			}
			catch
			{
				// Any exception counts as a failed validation.
				System.Console.WriteLine("Exception in the CertificateValidator class");
			}
			return false;
		}

		/// <summary>
		///		Starts the communication with the server
		///		and the download process
		/// </summary>
		private void Download()
		{
			try
			{
				logger.Log(Level.Info,"Download started");
				// The response is read before its headers are parsed; SetResponseHeaders depends
				// on responseHeaders being filled by this call.
				socksConnector.SocksWebResponse();
				SetResponseHeaders();
			}
			catch(Exception e)
			{
				logger.Log(Level.Severe,e.Message);
				throw;
			}
		}

		/// <summary>
		///		Initializes the Hashtable of RequestHeaders
		/// </summary>
		private void SetRequestHeaders()
		{
			string header = "";
			try
			{
				if(this.requestHeaders != null)
				{
					IDictionaryEnumerator reqHeadersEnum = requestHeaders.GetEnumerator();
					while(reqHeadersEnum.MoveNext())
					{
						// Each header goes out as "Name: value" followed by CR LF. Hashtable order
						// is unspecified, so the send order is not guaranteed.
						header = reqHeadersEnum.Key + ": " + reqHeadersEnum.Value + (char)13 + (char)10;
						socksConnector.AddRequestHeaders(header);
					}
				}
			}
			catch(Exception e)
			{
				// A formatting error stops the remaining headers, but the request is still sent.
				logger.Log(Level.Warning,"Error ocurred formating the header for the WebRequest",e);
			}
			
		}

		/// <summary>
		///		Sets the response headers and their values
		/// </summary>
		private void SetResponseHeaders()
		{
			try
			{
				this.webResponse = new Hashtable();
				string headers=socksConnector.responseHeaders;
				webResponse.Add("Content-Length",socksConnector.ContentLength);
				webResponse = new Hashtable();
				// Splits on LF only; the CR left at each line end is removed by Trim.
				char[] delimiter = {(char)10};
				string[] headersArray = headers.Split(delimiter);
				int index=0;
				foreach(string head in headersArray)
				{
					index = head.IndexOf(":");
					// Lines with no colon, such as the status line, are skipped. The split is at
					// the first colon, so a value like a URL keeps its own colons.
					if(index > 0)
						webResponse.Add(head.Substring(0,index).Trim(),head.Substring(index + 1).Trim());
				}
            }
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				logger.Log(Level.Warning,"An error ocurred quering server for headers");
			}
		}

		private void SetCertificates()
		{
			try
			{
				if(!CertificateValidator.Equals(certificates))
					Logger.Log(Level.Info,"Setting certificates...");

			}
			catch(Exception e)
			{
				Logger.Log(Level.Severe,"An error ocurred while setting the digital certificates for this download",e);
			}
		}
		#endregion
	}
}
