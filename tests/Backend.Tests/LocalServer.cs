/*
 * Serves HTTP on a loopback port picked by FreePort. The constructor starts the listener and
 * queues one asynchronous accept. Each Answer callback first queues the next accept, then stores
 * that request's headers and replies with the fixed body and the header pairs. Dispose closes the
 * listener, and the pending callback then ends in its catch.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Telrevex.Tests
{
	/// <summary>
	/// An HTTP server on 127.0.0.1 that gives every request the same answer and keeps the
	/// headers of the last request.
	/// </summary>
	internal sealed class LocalServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly byte[] body;
		private readonly string[] headers;

		public LocalServer(string body, params string[] headers)
		{
			this.body = Encoding.UTF8.GetBytes(body);
			this.headers = headers;
			Url = "http://127.0.0.1:" + FreePort() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			listener.BeginGetContext(Answer, null);
		}

		public string Url { get; private set; }

		public NameValueCollection RequestHeaders { get; private set; }

		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Answer(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				context = listener.EndGetContext(result);
				// The next accept is queued before this request is answered, so the server keeps
				// taking requests one after another. EndGetContext throws once the listener is
				// closed, and the callback then returns without answering.
				listener.BeginGetContext(Answer, null);
			}
			catch(Exception)
			{
				return;
			}
			RequestHeaders = context.Request.Headers;
			// Headers are taken as name, value pairs. With an odd count, such as three entries,
			// only the first pair is sent and the last entry is ignored.
			for(int i = 0; i + 1 < headers.Length; i += 2)
				context.Response.AddHeader(headers[i], headers[i + 1]);
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
