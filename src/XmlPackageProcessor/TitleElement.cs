/*
 * Holds a default language and an array of descriptions for a "Title" element. Two titles are
 * equal when the defaults match and Util.Misc.CompareArrays accepts the description arrays.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for TitleElement.
	/// </summary>
	[Serializable]
	public class TitleElement:IElement
	{
		/// <summary>
		/// The language defaults to EN, and descs starts null.
		/// </summary>
		private Language def = Language.EN;
		private DescElement[] descs;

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

		public DescElement[] Descs
		{
			get
			{
				return descs;
			}
			set
			{
				descs = value;
			}
		}

		public override bool Equals(object obj)
		{
			TitleElement te = obj as TitleElement;

			bool ret = false;

			// The && chain skips the array comparison when the languages differ.
			if(te != null)
				ret = (this.Default == te.Default) && (Util.Misc.CompareArrays(this.Descs, te.Descs, false));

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
				return "Title";
			}
		}

		#endregion
	}
}
