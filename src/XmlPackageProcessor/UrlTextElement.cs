/*
 * Holds a URL text with a language, EN unless set, and also renders itself under the element name
 * Desc through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for UrlTextElement.
	/// </summary>
	[Serializable()]
	public class UrlTextElement: IElement
	{
		private string urlText;
		private Language id = Language.EN;

		public string Desc
		{
			get { return this.urlText; }
			set { this.urlText = value; }
		}

		public Language Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public override bool Equals(object obj)
		{
			UrlTextElement c = obj as UrlTextElement;
			
			// Only another UrlTextElement can match; the text is compared with string.Equals
			// called on this instance's value, and the languages must be identical.
			if (c != null)
				return this.Desc.Equals(c.Desc) && this.Id == c.Id;	
			else
				return false;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region IElement Members

		public string ElementName
		{
			get { return "Desc"; }
		}

		#endregion
	}
}
