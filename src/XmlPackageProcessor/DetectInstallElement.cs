/*
 * Holds the one rule that a "DetectInstall" element carries. Two such elements are equal when
 * Object.Equals finds their rules equal, which includes both being null. ToString is the
 * XmlEngine.GetXml rendering.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for DetectInstallElement.
	/// </summary>
	[Serializable]
	public class DetectInstallElement : IElement
	{
		private IRule rule;

		public IRule Rule
		{
			get
			{
				return rule;
			}
			set
			{
				rule = value;
			}
		}

		public override bool Equals(object obj)
		{
			DetectInstallElement die = obj as DetectInstallElement;

			bool ret = false;

			// Any other type, or null, compares unequal.
			if(die != null)
				ret = Object.Equals(this.Rule, die.Rule);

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
				return "DetectInstall";
			}
		}

		#endregion
	}
}
