/*
 * Holds a single comment string for a "Preload" element. Equality is an ordinal, case-sensitive
 * comparison of that string through Object.Equals, and ToString is produced by XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PreloadElement.
	/// </summary>
	[Serializable]
	public class PreloadElement : IElement
	{
		/// <summary>
		/// Null until set; two unset comments compare equal.
		/// </summary>
		private string comment;

		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}

		public override bool Equals(object obj)
		{
			PreloadElement pe = obj as PreloadElement;
			bool ret = false;

			if(pe != null)
				ret = Object.Equals(this.Comment, pe.Comment);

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
				return "Preload";
			}
		}

		#endregion
	}
}
