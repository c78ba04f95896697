/*
 * Holds the list of OS languages for a method-type rule and renders it as an _OSLang element
 * through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _OSLangElement.
	/// </summary>
	[Serializable()]
	public class _OSLangElement: IRule, IElement
	{
		private Language[] langs;

		public Language[] Langs
		{
			get { return this.langs; }
			set { this.langs = value; }
		}

		public override bool Equals(object obj)
		{
			_OSLangElement c = obj as _OSLangElement;
			// Stays false for a null or foreign argument; when lengths differ or one list is null,
			// the else branch sets it true only if both lists are null, never for null against
			// empty.
			bool result = false;

			// Two elements whose Langs are both null are equal.
			if (c != null && this.Langs != null && c.Langs != null && this.Langs.Length == c.Langs.Length)
			{
				// Unlike the other array rules, languages are compared position by position, and
				// the loop stops at the first mismatch.
				result = true;
				for (int i = 0; i < this.Langs.Length && result !=false ; i++)
					result = this.Langs[i] == c.Langs[i];
			}
			else if (c != null)
				result = this.Langs == null && c.Langs == null;

			return result;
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
			get { return "_OSLang"; }
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get { return RuleType.Method; }
		}

		#endregion
	}
}
