/*
 * Holds a text and its language; like DescElement it reports the element name Desc, so the XML
 * from XmlEngine.GetXml uses the same tag.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for TextElement.
	/// </summary>
	[Serializable()]
	public class TextElement: IElement
	{
		private string text;
		private Language id = Language.EN;

		public string Desc
		{
			get { return this.text; }
			set { this.text = value; }
		}

		public Language Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public override bool Equals(object obj)
		{
			TextElement c = obj as TextElement;
			
			// Equality needs the same text, with null matching null, and the same language; a
			// DescElement holding identical values is still unequal because the type test fails.
			if (c != null)
				return Object.Equals(this.Desc, c.Desc) && this.Id == c.Id;	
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
