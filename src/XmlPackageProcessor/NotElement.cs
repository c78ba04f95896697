/*
 * Models a "Not" logical enclosure that keeps at most one child rule. Both the getter and the
 * setter cut the list down to one rule. Equality compares the trimmed lists.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for NotElement.
	/// </summary>
	[Serializable]
	public class NotElement : IRule, IElement, ILogicalEnclosure
	{
		private RuleList rules = new RuleList();

		public override bool Equals(object obj)
		{
			NotElement ne = obj as NotElement;

			bool ret = false;

			if(ne != null)
				ret = Object.Equals(this.Rules, ne.Rules);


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
				return "Not";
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
				// Reading Rules changes the list in place. Index i stays at 1, so each RemoveAt
				// drops the current second entry until one remains; for example, three rules
				// become one. Equals reads Rules, so comparing also trims.
				if(rules != null && rules.Count > 1)
				{
					int i = 1;
					while(i < rules.Count)
						rules.RemoveAt(i);
				}

				return rules;
			}
			set
			{
				// A non-empty value contributes only its first rule: it replaces index 0, or is
				// appended if the list is empty. An empty value replaces the list itself, and null
				// is ignored.
				if(value != null)
					if(value.Count > 0)
						rules[0] = value[0];
					else
						rules = value;
			}
		}

		#endregion
	}
}
