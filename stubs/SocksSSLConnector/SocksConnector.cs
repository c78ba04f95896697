// A stand-in for the maker's SOCKS/SSL connector library, which this repository does not hold.
// It does the connector's work over a TCP connection: directly or through a SOCKS 4 proxy, with
// TLS for https, one HTTP request and its answer's body written to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace SocksSSLConnector
{
	/// <summary>
	/// Sends one HTTP request, directly or through a SOCKS proxy, and writes the body of the
	/// answer to a file.
	/// </summary>
	public class SocksConnector
	{
		#region Fields
		private const int MaxRedirects = 10;
		private string target;
		private string proxyName = "";
		private string serverName;
		private string objectName;
		private string localPath;
		private string method = "GET";
		private string request;
		private int blockSize = 4096;
		private long range = -1;
		private bool allowAutoRedirect = true;
		private StringBuilder requestHeaders = new StringBuilder();
		private TcpClient client;
		private Stream stream;
		private string subjectInfo;
		private string responseStatus;
		private string headers = "";
		private long progress;
		private volatile bool canceled;
		private string error = "";
		private int errorCode;
		#endregion

		#region Properties
		/// <summary>The url of the file</summary>
		public string url
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>The subject of the server's certificate, for an https url</summary>
		public string SubjectInfo
		{
			get { return subjectInfo; }
		}

		/// <summary>The header lines of the answer, each ended by a line feed</summary>
		public string responseHeaders
		{
			get { return headers; }
		}

		/// <summary>The value of the answer's Content-Length header</summary>
		public string ContentLength
		{
			get { return Header("Content-Length"); }
		}
		#endregion

		#region Settings
		/// <summary>Asks for the file from the given byte on</summary>
		public void AddRange(uint start) { range = start; }

		/// <summary>Whether a 3xx answer with a Location is followed</summary>
		public void AllowAutoRedirect(bool allow) { allowAutoRedirect = allow; }

		/// <summary>The file the body is written to</summary>
		public void LocalPath(string path) { localPath = path; }

		/// <summary>The HTTP method; GET when none is set</summary>
		public void Method(string name) { method = name; }

		/// <summary>The proxy, as socks=HOST:PORT; an empty HOST connects directly</summary>
		public void ProxyName(string name) { proxyName = name; }

		/// <summary>The host of the server</summary>
		public void ServerName(string name) { serverName = name; }

		/// <summary>The path asked for on the server</summary>
		public void ObjectName(string name) { objectName = name; }

		/// <summary>The number of bytes read at a time</summary>
		public void BlockSize(int size) { blockSize = size; }

		/// <summary>The accepted certificates; the caller judges them, this accepts any</summary>
		public void Certificates(string[] names) { }

		/// <summary>The body of the request</summary>
		public void Request(string body) { request = body; }

		/// <summary>Adds header lines, each ended by CR LF, to the request as they are given</summary>
		public void AddRequestHeaders(string header)
		{
			requestHeaders.Append(header);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Opens the connection to the server, through the proxy when one is named, with TLS
		/// for an https url.
		/// </summary>
		public void SocksWebConnect()
		{
			try
			{
				Uri uri = new Uri(target);
				string proxy = proxyName.Substring(proxyName.IndexOf('=') + 1);
				int colon = proxy.LastIndexOf(':');
				client = new TcpClient();
				if(colon > 0)
				{
					client.Connect(proxy.Substring(0, colon), int.Parse(proxy.Substring(colon + 1)));
					stream = client.GetStream();
					SocksConnect(uri.Port);
				}
				else
				{
					client.Connect(serverName, uri.Port);
					stream = client.GetStream();
				}
				subjectInfo = null;
				if(uri.Scheme == Uri.UriSchemeHttps)
				{
					SslStream ssl = new SslStream(stream, false, delegate { return true; });
					ssl.AuthenticateAsClient(serverName);
					subjectInfo = ssl.RemoteCertificate.Subject;
					stream = ssl;
				}
			}
			catch(Exception e)
			{
				Fail(e);
				throw;
			}
		}

		/// <summary>
		/// Sends the request and reads the status line and headers of the answer.
		/// </summary>
		/// <returns>true when the connection is TLS, so there is a certificate to judge</returns>
		public bool SocksWebRequest()
		{
			try
			{
				for(int redirects = 0; ; redirects++)
				{
					Uri uri = new Uri(target);
					byte[] body = Encoding.UTF8.GetBytes(request ?? "");
					StringBuilder head = new StringBuilder();
					head.Append(method + " " + objectName + " HTTP/1.0\r\n");
					head.Append("Host: " + uri.Authority + "\r\n");
					head.Append(requestHeaders);
					if(range >= 0)
						head.Append("Range: bytes=" + range + "-\r\n");
					if(request != null)
						head.Append("Content-Length: " + body.Length + "\r\n");
					head.Append("\r\n");
					byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
					stream.Write(headBytes, 0, headBytes.Length);
					stream.Write(body, 0, body.Length);
					stream.Flush();
					ReadHead();

					string location = Header("Location");
					if(!allowAutoRedirect || !responseStatus.StartsWith("3") || location == null || redirects == MaxRedirects)
						return stream is SslStream;
					Uri next = new Uri(uri, location);
					target = next.ToString();
					serverName = next.Host;
					objectName = next.AbsolutePath;
					CloseInternetHandles();
					SocksWebConnect();
				}
			}
			catch(Exception e)
			{
				Fail(e);
				throw;
			}
		}

		/// <summary>
		/// Writes the body of the answer to the local path, a block at a time, until its
		/// Content-Length is read, the server closes or the download is canceled.
		/// </summary>
		public void SocksWebResponse()
		{
			progress = 0;
			canceled = false;
			try
			{
				string contentLength = ContentLength;
				long length = contentLength == null ? long.MaxValue : long.Parse(contentLength);
				byte[] buffer = new byte[blockSize];
				using(FileStream file = new FileStream(localPath, FileMode.Create, FileAccess.Write))
				{
					int read;
					while(!canceled && progress < length &&
						(read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length - progress))) > 0)
					{
						file.Write(buffer, 0, read);
						progress += read;
					}
				}
			}
			catch(Exception e)
			{
				if(!canceled)
				{
					Fail(e);
					throw;
				}
			}
			finally
			{
				CloseInternetHandles();
			}
		}

		/// <summary>The status code of the answer, as text</summary>
		public string ResponseStatus()
		{
			return responseStatus;
		}

		/// <summary>The number of bytes written so far</summary>
		public long Progress()
		{
			return progress;
		}

		/// <summary>Stops a running read</summary>
		public void Cancel()
		{
			canceled = true;
			CloseInternetHandles();
		}

		/// <summary>Closes the connection</summary>
		public void CloseInternetHandles()
		{
			if(stream != null)
				stream.Close();
			if(client != null)
				client.Close();
		}

		/// <summary>The message of the last failure</summary>
		public string GetError()
		{
			return error;
		}

		/// <summary>The code of the last failure</summary>
		public int GetErorCode()
		{
			return errorCode;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Asks the SOCKS 4 proxy to connect to the server at the given port.
		/// </summary>
		private void SocksConnect(int port)
		{
			IPAddress address = Array.Find(Dns.GetHostAddresses(serverName),
				a => a.AddressFamily == AddressFamily.InterNetwork);
			byte[] message = new byte[9];
			message[0] = 4;
			message[1] = 1;
			message[2] = (byte)(port >> 8);
			message[3] = (byte)port;
			address.GetAddressBytes().CopyTo(message, 4);
			stream.Write(message, 0, message.Length);

			byte[] reply = new byte[8];
			for(int read = 0, n; read < reply.Length; read += n)
				if((n = stream.Read(reply, read, reply.Length - read)) == 0)
					throw new IOException("The SOCKS proxy closed the connection");
			if(reply[1] != 90)
				throw new IOException("The SOCKS proxy refused the connection, code " + reply[1]);
		}

		/// <summary>
		/// Reads the status line and the header lines of the answer.
		/// </summary>
		private void ReadHead()
		{
			string[] status = ReadLine().Split(' ');
			responseStatus = status.Length > 1 ? status[1] : "";
			StringBuilder lines = new StringBuilder();
			for(string line = ReadLine(); line.Length > 0; line = ReadLine())
				lines.Append(line).Append('\n');
			headers = lines.ToString();
		}

		/// <summary>
		/// Reads one line of the answer, without its line end.
		/// </summary>
		private string ReadLine()
		{
			List<byte> line = new List<byte>();
			int b;
			while((b = stream.ReadByte()) >= 0 && b != '\n')
				if(b != '\r')
					line.Add((byte)b);
			if(b < 0 && line.Count == 0)
				throw new IOException("The server closed the connection");
			return Encoding.UTF8.GetString(line.ToArray());
		}

		/// <summary>
		/// The value of a header of the answer, null when it has none.
		/// </summary>
		private string Header(string name)
		{
			foreach(string line in headers.Split('\n'))
			{
				int colon = line.IndexOf(':');
				if(colon > 0 && string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
					return line.Substring(colon + 1).Trim();
			}
			return null;
		}

		/// <summary>
		/// Keeps the message and code of a failure.
		/// </summary>
		private void Fail(Exception e)
		{
			error = e.Message;
			errorCode = e is SocketException ? ((SocketException)e).ErrorCode : e.HResult;
		}
		#endregion
	}
}
