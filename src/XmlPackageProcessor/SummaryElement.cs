/*
 * Holds a default language and an array of text entries for a "Summary" element. Equality requires
 * the same default language and Util.Misc.CompareArrays agreement on the texts.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for SummaryElement.
	/// </summary>
	[Serializable]
	public class SummaryElement : IElement
	{
		/// <summary>
		/// The language defaults to EN, and the text array starts null.
		/// </summary>
		private Language def = Language.EN;
		private TextElement[] texts;
		public Language Default
		{
			get
			{
				return def;
			}
			set
			{
				def = value;
			}
		}

		public TextElement[] Descs
		{
			get
			{
				return texts;
			}
			set
			{
				texts = value;
			}
		}

		public override bool Equals(object obj)
		{
			SummaryElement se = obj as SummaryElement;

			bool ret = false;

			// The language test comes first, so the arrays are compared only when the defaults
			// agree.
			if(se != null)
				ret = (this.Default == se.Default) && (Util.Misc.CompareArrays(this.Descs, se.Descs, false));

			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "Summary";
			}
		}

		#endregion
	}
}
