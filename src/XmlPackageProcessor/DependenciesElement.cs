/*
 * Holds the single rule under a "Dependencies" element. Equality compares that rule with
 * Object.Equals, so two elements with no rule set are equal. ToString returns XmlEngine.GetXml
 * output.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for DependenciesElement.
	/// </summary>
	[Serializable]
	public class DependenciesElement : IElement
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
			DependenciesElement de = obj as DependenciesElement;

			bool ret = false;

			// Anything that is not a DependenciesElement, including null, leaves ret false.
			if(de != null)
				ret = Object.Equals(this.Rule, de.Rule);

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
				return "Dependencies";
			}
		}

		#endregion
	}
}
