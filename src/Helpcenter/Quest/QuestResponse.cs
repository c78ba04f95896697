/*
 * Sends a SOAP query for a model type, operating system and language through a file downloader,
 * saves the reply to an XML file and parses it into a shared list of Descriptor objects. RunQuest
 * stores the query values in static fields, starts a one-second timer that raises Progress, and
 * calls ConnectToQuest. ConnectToQuest posts the request, turns HTTP 301, 307 and 503 into typed
 * exceptions and hands the saved file to SetDescriptors. SetDescriptors walks the reply by fixed
 * element positions: result code 0 fills the list, 40 retries once with a shortened model type,
 * and a SOAP fault becomes a typed exception. The query values, the descriptor list and the
 * progress are static, so every instance shares them.
 */
using System;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Xml.XPath;
using System.Timers;
using System.Xml;
using Telrevex.ConnectionSettings;
using Telrevex.FileDownloader;
using Telrevex.Util.Log;


namespace Telrevex.Helpcenter.Quest
{
	public class QuestResponse
    {
        private static string url = "";
        /// <summary>
        /// Keyed by each item's 0-based position in the reply, so index order matches document
        /// order.
        /// </summary>
        private static SortedList descriptors = new SortedList();
        private int resultcode = 120;
        private static string mtm;
        private static string os;
        private static string oslanguage;
        private static string clientLevel;
        private static string[] certificates;
        private static string questXmlReturnPath = "QuestResponse.xml";
        private ConnectionSettingsBean connection;
        private ILogger logger;
        private FileToDownloadBean downloadedFile = new FileToDownloadBean();
        private static Tequila tequila;
		
        /// <summary>
        /// Set once the shortened model-type retry has been made, so a second result code 40 throws
        /// NoResultsFoundException instead of retrying; RunQuest clears it.
        /// </summary>
        private bool FlagMTM = false;

        private static System.Timers.Timer aTimer;
        private static XPathDocument doc;
        /// <summary>
        /// The timer raises this by one each second up to 96. FillList, the nonzero result-code
        /// path and an unexpected failure in ConnectToQuest set it to 100.
        /// </summary>
        private static int progress=0;

        /// <summary>
        /// Default constructor
        /// </summary>
		public QuestResponse()
		{
		}

		public ILogger Logger
		{
			get{return logger;}
			set{logger=value;}
		}

		public SortedList GetDescriptors() 
		{
			// Returns the static list itself, so every instance sees the same entries, and a later
			// query changes what an earlier caller holds.
			return descriptors;
		}
		
        /// <summary>
        ///  Executes a Quest Query
        /// </summary>
        /// <param name="URL">Url of the Quest Server </param>
        /// <param name="Mtm">Model Type Machine </param>
        /// <param name="Os">Operating system </param>
        /// <param name="Oslanguage">Os language </param>
        /// <param name="ClientLevel">Dynamic Link Level </param>
        /// <param name="connbean">Necessary information to connect </param>
        /// <param name="xmlpath">Path where the reply from quest will be saved </param>
        /// <param name="Certificates">Valid certificates </param>
		public  void RunQuest(string URL, string Mtm, string Os ,string Oslanguage ,string ClientLevel,  ConnectionSettingsBean connbean , string xmlpath, params string[] Certificates)
		{
			url=URL;
			mtm=Mtm.ToUpper(new CultureInfo("en-US", false));
			os=Os;
			oslanguage=Oslanguage;
			clientLevel=ClientLevel;
            certificates = Certificates;
			connection=connbean;
            questXmlReturnPath = xmlpath;
            FlagMTM = false;

            // Deleting the old reply first means a download that writes nothing makes parsing
            // fail, instead of reading a previous query's file.
            FileInfo f = new FileInfo(questXmlReturnPath);
            if (f.Exists)
            {
			    f.Delete();
			}

			// Progress is not reset here, so if an earlier query left it at 100, the first tick
			// closes the timer. Ticks run on a pool thread while ConnectToQuest below blocks this
			// one.
			aTimer = new System.Timers.Timer();
			aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
			aTimer.Interval=1000;
			aTimer.Enabled = true;
           
			ConnectToQuest();
		}

		public int Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        private static void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // At 95 this raises progress to 96; from 96 on, the tick closes the timer instead,
            // leaving 100 to the completion paths.
            if (progress<=95)
                progress++;
            else
                ((System.Timers.Timer)source).Close();
        }

		public void ConnectToQuest()
		{
            // Each call builds a fresh downloader but reuses the same downloadedFile bean, whose
            // local path is the reply file that SetDescriptors reads.
            IFileDownloader fileDownloader = FactoryFileDownloader.GetInstance(connection);
			fileDownloader.connectionSettingsBean = connection;
			fileDownloader.AddHeader("Content-Type" , "text/xml; charset=utf-8");
			fileDownloader.AddHeader("Accept" , "application/soap+xml,multipart/related,text/*");
			fileDownloader.AddHeader("User-Agent" , "IBM WebServices/1.0");
			fileDownloader.Certificates=certificates;
			fileDownloader.AddHeader("SOAPAction" , "\"\"");
			fileDownloader.Request=GetRequest();
			fileDownloader.Method="POST";
			// Redirects are not followed, so a 301 or 307 reaches the status checks below and its
			// Location header can be reported.
			fileDownloader.AllowRedirect=false;
			fileDownloader.Logger = this.logger;
			downloadedFile.CRC="";
			downloadedFile.LocalPath=questXmlReturnPath;
			logger.Log(Level.Info,"Setting QuestResponse Path to: " + questXmlReturnPath);
			downloadedFile.ServerPath=url;
			fileDownloader.fileToDownloadBean=downloadedFile;
			logger.Log(Level.Info,"\nQuest Url: " + url);
            
			try
			{
				fileDownloader.StartDownload();
				logger.Log(Level.Info,"\nStatus Code: " + fileDownloader.ResponseStatus);
				// A 503 found here carries Time 0, because only a SOAP fault supplies a retry
				// time.
				if (fileDownloader.ResponseStatus==301)
				{
					MovedPermanentlyException e = new MovedPermanentlyException("Https-MovedPermanentlyException: The server has been moved to a new url" + fileDownloader.GetHeader("Location"));
					e.Url = fileDownloader.GetHeader("Location");

					throw e;
				}
				if (fileDownloader.ResponseStatus==307)
				{
					MovedTemporarilyException e = new MovedTemporarilyException("The server has been moved to a new url" + fileDownloader.GetHeader("Location"));
					e.Url = fileDownloader.GetHeader("Location");
					throw e;
				}
				if (fileDownloader.ResponseStatus==503)
					throw new ServiceUnavailableException("Https-ServiceUnavailableException: The service of the server is no available");

				// SetDescriptors may call ConnectToQuest again for result code 40; exceptions from
				// that nested call pass through these same handlers.
				SetDescriptors(questXmlReturnPath);
			}
			catch(MovedPermanentlyException e)
			{
				logger.Log(Level.Info,e.Message + "\n\nNew URL: " + e.Url);
				throw;
			}
			catch(MovedTemporarilyException e)
			{
				logger.Log(Level.Info,e.Message + "\n\nTemporary URL: " + e.Url);
				throw;
			}
			catch(ServiceUnavailableException e)
			{
				logger.Log(Level.Info,e.Message + "\n\nUnavailable Service for " + e.Time + " seconds.");
				throw;
			}
			catch(ReturnCodeException e)
			{
				logger.Log(Level.Info,e.Message);
				throw;
			}
			catch(NoResultsFoundException e)
			{
				logger.Log(Level.Info,e.Message);
				throw;
			}
			catch(Exception e)
			{
				// Any other failure, such as a parse or number-conversion error or an
				// UnknownException from an unrecognised SOAP fault, sets progress to 100 and is
				// wrapped in a new UnknownException.
				logger.Log(Level.Info,"Fail to write the file: \n" + e.Message + "\n" + e.StackTrace);
				progress=100;
				throw new UnknownException("Unknown Exception",e);
			}
			logger.Log(Level.Info,"End.........");			
		}
		
		private string GetRequest()
		{
			string request="";
			// Query values are concatenated without XML escaping, so they must already be valid
			// element text.
			request += "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><soapenv:Header/><soapenv:Body><p869:getDescriptors xmlns:p869=\"http://www.vendor.example/xmlns/prod/pc/esupportda/binding/20041013\">";
			request += "<agent>" + clientLevel;
			request += "</agent><queryValue>" + mtm;
			request += "</queryValue><os>" + os;
			request += "</os><osLanguage>" + oslanguage;
			request += "</osLanguage>";
			request += "</p869:getDescriptors></soapenv:Body></soapenv:Envelope>";
			return request;
		}

		private void SetDescriptors(string file)
		{	
			tequila=new Tequila();
            XmlReaderSettings settings = new XmlReaderSettings();
            // With DTDs prohibited and no resolver, the reply cannot pull in external entities or
            // documents.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(file, settings))
                doc = new XPathDocument(reader); 
            
            // Steps to the Envelope, then its first child, then the sibling after it (the Body),
            // then the Body's first element, which is either a fault or the response; any other
            // element order shifts every later read.
            XPathNavigator nav = doc.CreateNavigator ();
            nav.MoveToFirstChild();
            nav.MoveToFirstChild();
            nav.MoveToNext();
            nav.MoveToFirstChild();
			
			if (!nav.Name.Equals("soapenv:Fault"))
            {
                // Two more steps reach the first field of the response, which is read as the
                // integer result code; a non-numeric value throws FormatException.
                nav.MoveToFirstChild();
                nav.MoveToFirstChild();
			
				resultcode=Convert.ToInt32(nav.Value);
                logger.Log(Level.Info, "ResultCode: " + resultcode);

			switch (resultcode)
			{
					//  AvailablePackages
					case 0:
						FillList(nav);
						break;
					default:
					logger.Log(Level.Info,"ResulCode " + resultcode + ".-Unable to process your request, please contact the IBM Help Center");
                    progress = 100;
					logger.Log(Level.Info, "Finish Processing..." + progress);
				break;
				}

				if (resultcode.Equals(40)){
					if(! FlagMTM )
					{
						// Retries with the first four characters plus %, so 2373ABC becomes 2373%;
						// a model type shorter than four characters throws here.
						mtm = mtm.Substring( 0 , 4).ToUpper(new CultureInfo("en-US", false)) + "%";
						logger.Log(Level.Info,"MTM not found new MT to try is: " + mtm  ) ;
						FlagMTM= true;
						ConnectToQuest();
					}
					else
					{
						FlagMTM= false;
						throw new NoResultsFoundException("No results found in the server for the submitted criteria.");
					}
				}
				else
				{
					// Codes other than 0 and 40 end in a ReturnCodeException that carries the
					// code; the switch above has already set progress to 100 for them.
					if(!resultcode.Equals(0))
					{
						ReturnCodeException e = new ReturnCodeException("ReturnCodeException: Return Code from Quest is not zero, is " + resultcode);
						e.Code = resultcode;
						throw e;
					}
				}
            }
			else
			{
                // Inside the fault, the third child is entered, and the name of its first element
                // selects the exception type.
                nav.MoveToFirstChild();
                nav.MoveToNext();
                nav.MoveToNext();
                nav.MoveToFirstChild();
				string exceptionName=nav.Name;
				System.Console.WriteLine("Node Name: " + exceptionName);
				logger.Log(Level.Info,"Quest Server has produce a " + exceptionName + " exception.");
                nav.MoveToFirstChild(); // Go to (Tag)faultCode
                string exceptionMsg = nav.Value;
                nav.MoveToNext();    // Go to faultString
                nav.MoveToNext();    // Go to faultActor
                nav.MoveToNext();    // Go to (Tag)detail
                nav.MoveToNext();    // Go to (Tag)ns1:requestUrl
                nav.MoveToNext();    // Go to (Tag)ns1:data
                nav.MoveToFirstChild();

				// MovedPermanently and ServiceUnavailable read the first child of ns1:data as the
				// new URL or as retry seconds. Any other name becomes an UnknownException, which
				// ConnectToQuest wraps again.
				switch (exceptionName)
				{
					case "MovedPermanently":
						string urlMoved ="";
                        urlMoved = nav.Value;
						exceptionMsg = exceptionMsg + "\nNew Url: " + urlMoved;
						MovedPermanentlyException e = new MovedPermanentlyException("SOAP-MovedPermanentlyException: " + exceptionMsg);
						e.Url=urlMoved;
						throw e;
					case "ServiceUnavailable":
						string time  = nav.Value;
						exceptionMsg = exceptionMsg + "\nNew Retry After: " + time;
						ServiceUnavailableException se = new ServiceUnavailableException("SOAP-ServiceUnavailableException: " + exceptionMsg);
						se.Time = Convert.ToInt32(time);
						throw se;
					default:
						throw new UnknownException("SOAP-" + exceptionName + ": " + exceptionMsg);
				}
			}
		}
		/// <summary>
		/// 	Fills the descriptor list
		/// </summary>
		/// <param name="nav"></param>
		private void FillList(XPathNavigator nav)
		{
			nav.MoveToNext(); // Go to (Tag)ns1:resultDescription
            string ResultDescription = nav.Value;
            nav.MoveToNext();
			logger.Log(Level.Info,"ResultDescription: " + ResultDescription);
            tequila.TequilaPort= Convert.ToInt32(nav.Value);
			logger.Log(Level.Info,"TequilaPort : " + tequila.TequilaPort);
            nav.MoveToNext();  // Go to (Tag)ns1:tequilaFamily
            tequila.TequilaFamily = nav.Value;
            nav.MoveToNext();  // Go to (Tag)ns1:tequilaServer
			logger.Log(Level.Info,"TequilaFamily: " + tequila.TequilaFamily);
            tequila.TequilaServer=nav.Value;
			logger.Log(Level.Info,"TequilaServer : " + tequila.TequilaServer);
            nav.MoveToNext(); // Go to (Tag)ns1:data
            nav.MoveToFirstChild(); // Go to (Tag)item
			int index=-1;
			// Cleared only here, so a reply whose result code is not 0 leaves the previous query's
			// entries in place.
			descriptors.Clear();
            do // item Iteration
            {
				index++;
                // Each item is read through a clone so that nav stays on the item and MoveToNext
                // below can step to the next one.
                XPathNavigator nav2 = nav.Clone();  
				Descriptor desc = new Descriptor();

                nav2.MoveToFirstChild();  // Go to (Tag)filename
                desc.FileName = nav2.Value;
                nav2.MoveToNext(); // Go to (Tag)filedescription
                desc.FileDescription = nav2.Value;
                nav2.MoveToNext(); // Go to (Tag)version
                desc.Version = nav2.Value;
                nav2.MoveToNext(); // Go to (Tag)releasedate
                desc.ReleaseDate = nav2.Value;
                nav2.MoveToNext(); // Go to (Tag)filesize
                // A non-numeric filesize throws here and the whole query fails as
                // UnknownException.
                desc.Size = Convert.ToInt32(nav2.Value);
                nav2.MoveToNext(); // Go to (Tag)relativepath
                desc.Url = nav2.Value;
                nav2.MoveToNext(); // Go to (Tag)mode
                desc.Mode = nav2.Value;
				// Add the descriptor to the list
				descriptors.Add(index,desc);
            }while (nav.MoveToNext()); //iteration item
				progress=100;
				logger.Log(Level.Info,"Finish Processing..." + progress + " %");
		}

        /// <summary>
        /// Builds nothing unless Info is loggable. Entries are numbered from 1 in key order and
        /// logged as a single message.
        /// </summary>
        public void ShowDescriptors() 
		{
			if(logger.IsLoggeable(Level.Info))
			{
				logger.Log(Level.Info,"\n                           +--------------------+\n                           ? Descriptors List  ? \n                           +--------------------+\n");
				String message="";
				for (int i=0;i<descriptors.Count;i++)
				{
					Descriptor dr=(Descriptor)descriptors.GetByIndex(i);
					message=message+
						"\n-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-> " +
						(i+1) +
						" <-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-" +
						"\nFileName: " + dr.FileName + 
						"\nFileDescription: " + dr.FileDescription +
						"\nVersion: " + dr.Version + ", ReleaseDate: " + dr.ReleaseDate + ", Size: " + dr.Size + 
						"\nUrl: " + dr.Url + ", Mode: " + dr.Mode + "\n";
				}
				logger.Log(Level.Info,message);
            }
        }
	}
}
