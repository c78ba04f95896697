/*
 * Holds a default language and an array of URL text entries for a "URL" element, exposed as Descs.
 * Equality checks the language first, then the arrays through Util.Misc.CompareArrays.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for URLElement.
	/// </summary>
	[Serializable]
	public class URLElement : IElement
	{
		/// <summary>
		/// The language defaults to EN; the url array starts null.
		/// </summary>
		private Language def = Language.EN;
		private UrlTextElement[] url;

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

		public UrlTextElement[] Descs
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		public override bool Equals(object obj)
		{
			URLElement ue = obj as URLElement;

			bool ret = false;

			if(ue != null )
			{
				ret = this.Default == ue.Default;

				// The arrays are compared only after the languages match.
				if(ret)
					ret = Util.Misc.CompareArrays(this.Descs, ue.Descs, false);
			}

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
				return "URL";
			}
		}

		#endregion
	}
}
