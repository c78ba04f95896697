/*
 * Models an "And" logical enclosure: a RuleList of child rules that reports itself as a
 * LogicalEnclosure. Two And elements are equal when their rule lists are equal, and ToString
 * returns what XmlEngine.GetXml produces for the element.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for AndElement.
	/// </summary>
	[Serializable]
	public class AndElement : IRule,  IElement, ILogicalEnclosure
	{
		/// <summary>
		/// Starts as an empty list rather than null. The Rules setter can still store null, and
		/// then Equals matches only another And whose list is also null.
		/// </summary>
		private RuleList rules = new RuleList();

		/// <summary>
		/// Child rules are compared in any order through RuleList equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			AndElement ae = obj as AndElement;

			bool ret = false;

			if (ae != null)
				ret = Object.Equals(this.Rules, ae.Rules);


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
				return "And";
			}
		}

		#endregion

		#region ILogicalEnclosure Members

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
	}
}
