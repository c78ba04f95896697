/*
 * Runs the Quest client and the file downloader against local servers. QuestServerFixture starts
 * one QuestServer.exe process for the whole class, while single tests start a LocalServer or
 * TlsServer that returns a fixed SOAP fault, result code or file body. RunQuest sends fixed OS,
 * language and version values with the MTM and writes the response into the test's own folder.
 * Downloader builds an IFileDownloader with a test header and a list of accepted certificate
 * names.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Telrevex.ConnectionSettings;
using Telrevex.FileDownloader;
using Telrevex.Helpcenter.Quest;
using Telrevex.Util.Log;
using Xunit;

namespace Telrevex.Tests
{
	/// <summary>
	/// The Quest server stand-in, started once for the tests that query it.
	/// </summary>
	public sealed class QuestServerFixture : IDisposable
	{
		private readonly Process server;

		public QuestServerFixture()
		{
			// The port is passed as the process's only argument. ReadLine blocks until the process
			// prints its first line, so Url is handed out only after that.
			int port = LocalServer.FreePort();
			ProcessStartInfo start = new ProcessStartInfo(
				Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuestServer.exe"), port.ToString());
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			server = Process.Start(start);
			server.StandardOutput.ReadLine();
			Url = "http://127.0.0.1:" + port + "/quest";
		}

		public string Url { get; private set; }

		public void Dispose()
		{
			// Kill followed by WaitForExit makes sure the process has ended before disposal
			// finishes.
			server.Kill();
			server.WaitForExit();
		}
	}

	public class QuestTests : IClassFixture<QuestServerFixture>, IDisposable
	{
		/// <summary>
		/// In Envelope, {0} is the Body content. In Fault, {0} is the fault name, used as
		/// faultstring, detail element and faultCode, and {1} is the data the client turns into the
		/// exception's value.
		/// </summary>
		private const string Envelope =
			"<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Header/><soapenv:Body>{0}</soapenv:Body></soapenv:Envelope>";
		private const string Fault =
			"<soapenv:Fault><faultcode>soapenv:Server</faultcode><faultstring>{0}</faultstring><detail><{0}>" +
			"<faultCode>{0}</faultCode><faultString/><faultActor/><detail/><requestUrl/><data>{1}</data></{0}></detail></soapenv:Fault>";

		private readonly QuestServerFixture quest;
		private readonly string folder = TestFolder.Create();

		public QuestTests(QuestServerFixture quest)
		{
			this.quest = quest;
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private QuestResponse RunQuest(string url, string mtm)
		{
			QuestResponse response = new QuestResponse();
			response.Logger = new NullLogger();
			response.RunQuest(url, mtm, "WXP", "EN", "2.0", new ConnectionSettingsBean(), Path.Combine(folder, "QuestResponse.xml"));
			return response;
		}

		[Fact]
		public void RunQuestGivesTheDescriptorsOfAKnownMtm()
		{
			// The MTM is given in lower case and still matches. The two descriptors come out in
			// the SortedList's key order.
			SortedList descriptors = RunQuest(quest.Url, "2373a1u").GetDescriptors();

			Assert.Equal(2, descriptors.Count);
			Descriptor[] found = new Descriptor[2];
			descriptors.Values.CopyTo(found, 0);
			Assert.Equal("wlan21ww.exe", found[0].FileName);
			Assert.Equal(4210688, found[0].Size);
			Assert.Equal("/updates/2373/wlan21ww.exe", found[0].Url);
			Assert.Equal("BIOS update", found[1].FileDescription);
			Assert.True(File.Exists(Path.Combine(folder, "QuestResponse.xml")));
		}

		[Fact]
		public void AnUnknownMtmIsRetriedWithItsTypeAndEndsInNoResultsFound()
		{
			// 2373ZZZ is unknown, but the retry with its type 2373 still yields two descriptors.
			// 9999ZZZ fails both ways and throws NoResultsFoundException.
			Assert.Equal(2, RunQuest(quest.Url, "2373ZZZ").GetDescriptors().Count);

			Assert.Throws<NoResultsFoundException>(() => RunQuest(quest.Url, "9999ZZZ"));
		}

		[Fact]
		public void SoapFaultsAndResultCodesBecomeTheirExceptions()
		{
			// For MovedPermanently, the data carries the new address, which the exception exposes
			// as Url. For ServiceUnavailable, the data 120 becomes Time.
			using(LocalServer server = new LocalServer(string.Format(Envelope,
				string.Format(Fault, "MovedPermanently", "http://quest.vendor.example/new"))))
				Assert.Equal("http://quest.vendor.example/new",
					Assert.Throws<MovedPermanentlyException>(() => RunQuest(server.Url, "2373A1U")).Url);

			using(LocalServer server = new LocalServer(string.Format(Envelope, string.Format(Fault, "ServiceUnavailable", "120"))))
				Assert.Equal(120, Assert.Throws<ServiceUnavailableException>(() => RunQuest(server.Url, "2373A1U")).Time);

			// A body with no fault but a nonzero resultCode throws ReturnCodeException carrying
			// that code, here 12.
			using(LocalServer server = new LocalServer(string.Format(Envelope,
				"<r><return><resultCode>12</resultCode><resultDescription>Bad query</resultDescription></return></r>")))
				Assert.Equal(12, Assert.Throws<ReturnCodeException>(() => RunQuest(server.Url, "2373A1U")).Code);

			// A fault name outside the handled ones, such as InternalError, gives
			// UnknownException.
			using(LocalServer server = new LocalServer(string.Format(Envelope, string.Format(Fault, "InternalError", ""))))
				Assert.Throws<UnknownException>(() => RunQuest(server.Url, "2373A1U"));
		}

		private IFileDownloader Downloader(string url, string localPath, params string[] certificates)
		{
			IFileDownloader downloader = FactoryFileDownloader.GetInstance(new ConnectionSettingsBean());
			downloader.Logger = new NullLogger();
			downloader.AddHeader("X-Client", "backend-tests");
			// The server names an HTTPS certificate must match. The list is empty when no names
			// are passed.
			downloader.Certificates = certificates;
			FileToDownloadBean file = new FileToDownloadBean();
			file.ServerPath = url;
			file.LocalPath = localPath;
			downloader.fileToDownloadBean = file;
			return downloader;
		}

		[Fact]
		public void DownloadWritesTheFileAndGivesItsHeadersAndSize()
		{
			string content = "installer bytes";
			string localPath = Path.Combine(folder, "files", "setup.exe");
			using(LocalServer server = new LocalServer(content, "X-Sample", "yes"))
			{
				IFileDownloader downloader = Downloader(server.Url + "files/setup.exe", localPath);
				downloader.StartDownload();

				Assert.Equal(content, File.ReadAllText(localPath));
				Assert.Equal("yes", downloader.GetHeader("X-Sample"));
				Assert.Equal(content.Length, downloader.DownloadedBytes);
				Assert.Equal("backend-tests", server.RequestHeaders["X-Client"]);

				// Using the folder itself as the local path makes writing the file fail with
				// UnauthorizedAccessException.
				Assert.Throws<UnauthorizedAccessException>(() => Downloader(server.Url + "files/setup.exe", folder).StartDownload());
			}
		}

		[Fact]
		public void AnHttpsDownloadNeedsTheServerNamedInTheAcceptedCertificates()
		{
			string localPath = Path.Combine(folder, "setup.exe");
			using(TlsServer server = new TlsServer("installer bytes"))
			{
				// The download succeeds because othervendor.example is listed and TlsServer's
				// certificate is named for a host under it.
				Downloader(server.Url + "setup.exe", localPath, "othervendor.example").StartDownload();
				Assert.Equal("installer bytes", File.ReadAllText(localPath));
				// RequestHead holds the raw request head, so the added header appears as its own
				// CRLF-delimited line.
				Assert.Contains("\r\nX-Client: backend-tests\r\n", server.RequestHead);
			}

			// vendor.example does not match the server's certificate, so the download throws
			// CertificateValidationException and leaves no file behind.
			using(TlsServer server = new TlsServer("installer bytes"))
				Assert.Throws<CertificateValidationException>(() =>
					Downloader(server.Url + "other.exe", Path.Combine(folder, "other.exe"), "vendor.example").StartDownload());
			Assert.False(File.Exists(Path.Combine(folder, "other.exe")));
		}
	}
}
