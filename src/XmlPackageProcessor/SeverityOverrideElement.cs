/*
 * Pairs a severity level with the rule it applies under. Two overrides are equal when both the
 * rule (via Object.Equals, null matching null) and the level match.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for SeverityOverrideElement.
	/// </summary>
	[Serializable]
	public class SeverityOverrideElement : IElement
	{
		/// <summary>
		/// The level defaults to Recomended, and the rule starts null.
		/// </summary>
		private SeverityType type = SeverityType.Recomended;
		private IRule rule;

		public string ElementName
		{
			get
			{
				return "SeverityOverride";
			}
		}

		public SeverityType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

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
			SeverityOverrideElement soe = obj as SeverityOverrideElement;
			
			bool ret = false;

			// The rule is compared first, and the && skips the type check when the rules differ.
			if(soe != null)
				ret = (Object.Equals(this.Rule, soe.Rule) && 
					(this.Type == soe.Type));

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
	}
}
