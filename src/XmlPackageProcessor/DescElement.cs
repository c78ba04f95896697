/*
 * Pairs a description string with a language, EN unless set, and renders itself as a Desc XML
 * element through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for DescElement.
	/// </summary>
	[Serializable()]
	public class DescElement: IElement
	{
		private string desc;
		private Language id = Language.EN;

		public string Value
		{
			get { return this.desc; }
			set { this.desc = value; }
		}

		public Language Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public override bool Equals(object obj)
		{
			DescElement c = obj as DescElement;
			
			// Object.Equals treats two null values as equal, so two fresh instances with no text
			// and the default language compare equal.
			if (c != null)
				return Object.Equals(this.Value, c.Value) && this.Id == c.Id;	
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
