// A stand-in for the Quest server, which cannot be had here. It answers the SOAP getDescriptors
// request that QuestResponse.RunQuest posts, from the catalog file that ships beside it.
// Run it with: mono QuestServer.exe PORT [CATALOG]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace QuestServer
{
	/// <summary>
	/// Serves getDescriptors answers on 127.0.0.1 at the port given.
	/// </summary>
	public class Program
	{
		#region Fields
		private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string Binding = "http://www.vendor.example/xmlns/prod/pc/esupportda/binding/20041013";
		/// <summary>The fields of an item, in the order QuestResponse.FillList reads them</summary>
		private static readonly string[] Fields =
			{"filename", "filedescription", "version", "releasedate", "filesize", "relativepath", "mode"};
		#endregion

		#region Methods
		/// <summary>
		/// Serves until the process is stopped.
		/// </summary>
		public static int Main(string[] args)
		{
			if(args.Length < 1)
			{
				Console.Error.WriteLine("usage: QuestServer PORT [CATALOG]");
				return 2;
			}
			XmlDocument catalog = new XmlDocument();
			catalog.Load(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.xml"));

			HttpListener listener = new HttpListener();
			string prefix = "http://127.0.0.1:" + args[0] + "/";
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("Quest server stand-in listening on " + prefix);
			while(true)
			{
				HttpListenerContext context = listener.GetContext();
				byte[] answer;
				try
				{
					answer = Encoding.UTF8.GetBytes(Answer(catalog, context.Request.InputStream));
					context.Response.ContentType = "text/xml; charset=utf-8";
				}
				catch(XmlException e)
				{
					context.Response.StatusCode = 400;
					answer = Encoding.UTF8.GetBytes(e.Message);
				}
				context.Response.ContentLength64 = answer.Length;
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		}

		/// <summary>
		/// The answer to a getDescriptors request: resultCode 0 and the catalog's items that match
		/// queryValue, os and osLanguage, or resultCode 40 when none does.
		/// </summary>
		private static string Answer(XmlDocument catalog, Stream request)
		{
			XmlDocument query = new XmlDocument();
			query.XmlResolver = null;
			query.Load(request);
			string mtm = Value(query, "queryValue");
			string os = Value(query, "os");
			string osLanguage = Value(query, "osLanguage");
			List<XmlElement> matches = new List<XmlElement>();
			foreach(XmlElement item in catalog.DocumentElement.GetElementsByTagName("item"))
				if(MtmMatches(item.GetAttribute("mtm"), mtm) &&
					Same(item.GetAttribute("os"), os) &&
					Same(item.GetAttribute("osLanguage"), osLanguage))
					matches.Add(item);

			StringBuilder text = new StringBuilder();
			using(XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings {OmitXmlDeclaration = true}))
			{
				writer.WriteStartElement("soapenv", "Envelope", Soap);
				writer.WriteStartElement("soapenv", "Header", Soap);
				writer.WriteEndElement();
				writer.WriteStartElement("soapenv", "Body", Soap);
				writer.WriteStartElement("p869", "getDescriptorsResponse", Binding);
				writer.WriteStartElement("getDescriptorsReturn");
				writer.WriteElementString("resultCode", matches.Count > 0 ? "0" : "40");
				writer.WriteElementString("resultDescription", matches.Count > 0 ? "AvailablePackages" : "NoPackagesFound");
				if(matches.Count > 0)
				{
					foreach(string attribute in new string[] {"tequilaPort", "tequilaFamily", "tequilaServer"})
						writer.WriteElementString(attribute, catalog.DocumentElement.GetAttribute(attribute));
					writer.WriteStartElement("data");
					foreach(XmlElement item in matches)
					{
						writer.WriteStartElement("item");
						foreach(string field in Fields)
							writer.WriteElementString(field, item.GetAttribute(field));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndDocument();
			}
			return text.ToString();
		}

		/// <summary>
		/// Whether an item's MTM matches the query's; a trailing % matches by prefix.
		/// </summary>
		private static bool MtmMatches(string itemMtm, string mtm)
		{
			if(mtm.EndsWith("%"))
				return itemMtm.StartsWith(mtm.TrimEnd('%'), StringComparison.OrdinalIgnoreCase);
			return Same(itemMtm, mtm);
		}

		private static bool Same(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The text of the request's element of that name, empty when it has none.
		/// </summary>
		private static string Value(XmlDocument query, string name)
		{
			XmlNodeList nodes = query.GetElementsByTagName(name);
			return nodes.Count > 0 ? nodes[0].InnerText : "";
		}
		#endregion
	}
}
