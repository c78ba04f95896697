/*
 * Serves one HTTPS exchange on a loopback port. The constructor starts a TcpListener on a port the
 * system picks, plus a thread that accepts one client. That thread completes TLS with the embedded
 * certificate, reads the request head byte by byte up to the blank line, stores it, and writes an
 * HTTP/1.0 200 reply with the body. Any failure on that thread is swallowed. Dispose stops the
 * listener and joins the thread, so a server that no client reached still ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Telrevex.Tests
{
	/// <summary>
	/// An HTTPS server on 127.0.0.1 that answers one request with the given body and keeps the
	/// text of its request head.
	/// </summary>
	internal sealed class TlsServer : IDisposable
	{
		/// <summary>A self-signed certificate for CN=updates.othervendor.example, with its key.</summary>
		public const string Certificate = "MIIJcQIBAzCCCTcGCSqGSIb3DQEHAaCCCSgEggkkMIIJIDCCA9cGCSqGSIb3DQEHBqCCA8gwggPEAgEAMIIDvQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIaCiyL+9D094CAggAgIIDkGsy7N5aVB3p2PRrBOvIa3iBXOITQMS2BqAAmAVeeH5u7k7cH50glQ5ZE7XinfR75dB3vYuyppreQA8PX9Ryf5QTZiYvyjBL06ZuaARA77UQObrpiq0KDEnjglPDQmM902P3FAwRJM5MWeTEbdDtLYif1AJ2jdpZeVMmDTUvMCPANTpXajQ5Daea2BIlnAvXdPmmMRnkIjLo2+Jxu9TKqcTA5T1iBuWjcqp9lV3e0c4CfhP8AC+XxiYKwVGerjq249s7BEgxKKDOgZpnfTySCXWQfhEBlP3Edn1i8nF2FEBrmMcKCX72R+9jPu8INIro99lQ3YRPTvrAJnfHDxSMIS2NChY9HLVMXaOxKRgKvH5fTp0/UygHIXEa264yqon87VqD+tq5+WA4kxTkmO4gnBBmDxkKkotiFl7m+iERuBP0lz+YFRA4RdN5Qnp+fHB0rJ3qDC4twUjU2vwZFsHs5Z7E0nUNYZs92Z2b2Mh20t9D+nKWOeo0qoLhARV28AjmIK4C1MNDTX//7KxUdGjnYIeHh69AQh26Vod2q0dMv5OHXhezqm1caT994T9barc/4Lybtqlg+SgKNipWQnsMkdtqMPf2NX1vOXtOCwrfIgug1uSFtL3Xy2QstAPdDMCmGXJDf5zCSsK3njD/IPbyLbrShFbF/vkPdOzUuyUd+3xEO6eOsCffT24B5PtmF0v5aJ04ScphDFAuMmfVnFrCJYavbH8pBcw+dc+lIpxvANge35LxObj1ss6s876WfHYuXD7O5x17EeLgkIbsVjLeZGWfNkJ4YWTdc/unGKrYOxxlA85JejjTr81O9G+PMtqVBy6QJR/HsOGtY0awzjuDqAZE7jwqLX11KQpyMCy6etPVghpcm97fo7W9UXy/AyiaTIuhHXaHkgtCHVMTwtecfof2+LbKO3Y1vZbloPtMWn7ls31x9V98bf9tK/HoukWvRCcS8IFXd5PiRDKSgq64A3CMsP0PTOwInXMJB5aeUW0C7uO4kqeRRxwBsSeBCafYhxAsypKTNQ2Dm2RbEvlX+1hjmHI6Vm7BgeRcSy9BYKtFQuVzI5/EX29zyhbkWPfa7iIbKndMKVZkxqrJlOx2WKhlS2PbvXWCrxFc/hnUzS631fnY1IV1NokeQfpS5OPCAuwBplM2YQoigzQ0MxFIhCgg8FuLuBmE/abTZGHw8wK3tBW3Y4Af2scBEuEPrWMXeTCCBUEGCSqGSIb3DQEHAaCCBTIEggUuMIIFKjCCBSYGCyqGSIb3DQEMCgECoIIE7jCCBOowHAYKKoZIhvcNAQwBAzAOBAhekyvNfLRJ2wICCAAEggTIhyXtRDGUOuwXxXpXosfPX52+T3wG9DOYeCIhd59MnkB581QWFOwLsXKB18tySJbV2NN2jmasvTJ3uSkRLqfXbwyscLUanTttqsl+8ifZEpVq2r3ETgMbCcKKvbj31M9cvrAq02tIIrfykOGFUpFDKzb9UVH7yolzyvwYVPYKqhxVXPt2Jwa8xQNX89gqNUBiXmidG4ryc/nYMKlnTUnbJF5dzmUTfXJvZ1gP02wzm51S4YesCznwlVFKjqZFQpsQBv/bV8ukR9X+FIgI0CBwHp+Xh1UqkzOdCqN5FxroLxboUID200ZgY5uQAxPPBHFoC7qifhzc3+hV1HSJYO50xQ4vy2kYI7a4JLZtr+Rx409Sypl4kxrkM2l+1IQwtVh1lVbRwf3gHb+/fD7HbdKH4Ik18OwiKSZAT+fcr7YdWwjO49QdUD0BpVaSDVIwG++PfBDzAFsANKgAG/R53fjaNj7a/Vn/AbONmras7ICvs0+4QbYIcm3lk6/RtugimAsxiAZ0P3IkrxTMgLjuL6IY6MG/G6e0Wi8JXZVwDyrKuuKjPa1ZbENmSE0G22tCuOG5Zx5zrz0Oy/eTWRT4QL7L110erf7V8QiFVEv0QbaYeaX4tJx30ydb13GJBnEDNO1T5WWh7Dmyp+F3OoroFY7q5O/BT03lJfFL29NKsaxOdq+aQG4GV6eYb+kCmkpgbUVj2lFoSN54u83x8m3Fu7MmqfdlzzGpGyyuAqE4q+rja19VzjeWmV4RkNod+J8czuzF0L3n5A4fa0QVuuXAQTYdBdtg/Z/lXtZTpi5PKSvQzOd6wI4zBt/B3hQqvsVaU8Yp3RkaGeOjPJLpoyWKqbYy2gdHJiJgzlvW53oMVPfuL7OvcmYsvpnlbTJwoik0snT4/WrZMlw2XjT1/ZZvu9JL+89iwps5F8KwH3XwKFa2eE7S6RSH7L1bOveVLCXzVkZ1Jag+QQRZvyMVcm0+QtRd6fBxLGjyHy8b5rcWJwZNBpplm+KOCKAJlcNRNf95SlrIV8FArMwJwDenwF13a3+QG5jSJYqPzJ90oj2zxGgTqNpwO8ruhGJ8b0kmDw6IL6mC6m9OJx/CI7KXFXoQR1qtM/kVfwYJF/+a9Te9yvofMA3Hz0COLKltFnh+/PHrOyu0P7w60F/gayesDG3EpopzmXvs05DrdDwsGDt9i+doHvtKLCDIrvogKoybbHFlw0hHpqM3neY/Ek84FoE8MgKjI68Qa8YQ1fHTCPWSWYid9CY2grpZYhCALiJlBMmfU4L6JGSsptB4VXN7m7Btx7cj6d+SSO/rRD8dmqfRiWyyvIe4Aa0v3M5UrHvXKitL0UIxktLEtsCk7F0xLgu9dSQpetsmxCf/J1rNc9DRbJMlh7IROuDmKHXwb9JDrVOTJ5s0WUHYvxdSw+M6FyfXkC7lrASeCgpIqolNrsFsXG6nfE0+jn5WajLut2QtmN2gkX17eXUiNFeYJV3Sbji79wRYPi2IdNxLIlWEvZBd8/a8IOJRulZ3B01kdBYyMLjrF0r/tGyRM3lsoQbdu6pQ9GzZ+3oeCcIE5L/8OiPJ5YApM7TKnRURiNsHuNoGLfyTbIfqotO/hOFE3hcb7eP+LoawhKKeN71Q03ukMSUwIwYJKoZIhvcNAQkVMRYEFM/u22pmJ7IfYhEGJ9+7Rrb31wHFMDEwITAJBgUrDgMCGgUABBTOY1LInqN7PJk8u5BkX24TsgjdVAQIFoFbFVdRAyQCAggA";

		/// <summary>
		/// Port 0 lets the system choose a free port, which the constructor reads back from
		/// LocalEndpoint after Start.
		/// </summary>
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly byte[] body;
		/// <summary>
		/// Runs Answer once and has no loop, so only the first connection is served.
		/// </summary>
		private readonly Thread thread;

		public TlsServer(string body)
		{
			this.body = Encoding.UTF8.GetBytes(body);
			listener.Start();
			Url = "https://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			thread = new Thread(Answer);
			thread.Start();
		}

		public string Url { get; private set; }

		public string RequestHead { get; private set; }

		private void Answer()
		{
			try
			{
				using(TcpClient client = listener.AcceptTcpClient())
				using(SslStream ssl = new SslStream(client.GetStream()))
				{
					// The certificate is built from the Base64 text for each connection and used
					// for the server side of the handshake.
					ssl.AuthenticateAsServer(new X509Certificate2(Convert.FromBase64String(Certificate), ""));
					// The ten-second timeout makes ReadByte throw if a client never sends the
					// blank line. Without it the thread could block forever, and Dispose would
					// hang in Join.
					ssl.ReadTimeout = 10000;
					StringBuilder head = new StringBuilder();
					// Stops at the first CRLF CRLF, which ends the head, or at end of stream, when
					// ReadByte returns -1. Each byte becomes one char, which fits the ASCII of a
					// request head. The builder is turned into a string again for every byte read.
					for(int b; !head.ToString().EndsWith("\r\n\r\n") && (b = ssl.ReadByte()) >= 0; )
						head.Append((char)b);
					RequestHead = head.ToString();
					// Content-Length tells the client where the body ends. The using blocks then
					// close the streams after the body is written.
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\n\r\n");
					ssl.Write(answer, 0, answer.Length);
					ssl.Write(body, 0, body.Length);
				}
			}
			catch(Exception)
			{
			}
		}

		public void Dispose()
		{
			// Stopping the listener makes a pending AcceptTcpClient throw. The catch in Answer
			// absorbs that, so Join can return.
			listener.Stop();
			thread.Join();
		}
	}
}
