/*
 * Models an "Or" logical enclosure over a RuleList of child rules. It reports itself as a
 * LogicalEnclosure, compares by rule list, and renders through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for OrElement.
	/// </summary>
	[Serializable]
	public class OrElement : IRule, IElement, ILogicalEnclosure
	{
		/// <summary>
		/// Starts empty. The setter accepts null, which GetHashCode and Equals both handle.
		/// </summary>
		private RuleList rules = new RuleList();

		/// <summary>
		/// Child rules are compared in any order through RuleList equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			OrElement oe = obj as OrElement;

			bool ret = false;

			if(oe != null )
				ret = Object.Equals(this.Rules, oe.Rules);


			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		/// <summary>
		/// The hash is the number of child rules, or 0 when the list is null. For example, an Or
		/// holding two rules hashes to 2.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.Rules == null) ? 0 : this.Rules.Count;
		}

		#region ILogicalEnclosure

		public RuleType RuleType
		{
			get
			{
				return XmlPackageProcessor.RuleType.LogicalEnclosure;
			}
		}

		public RuleList Rules
		{
			get
			{
				return rules;
			}
			set
			{
				rules = value;
			}
		}

		#endregion

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "Or";
			}
		}

		#endregion
	}
}
