/*
 * A leaf rule of kind Method, serialized as "_BiosDate", that carries an array of dates. Equality
 * compares the arrays position by position here instead of through Util.Misc.CompareArrays.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _BiosDateElement.
	/// </summary>
	[Serializable]
	public class _BiosDateElement : IRule, IElement
	{
		/// <summary>
		/// Null until assigned.
		/// </summary>
		private DateTime[] date;
		public DateTime[] Date
		{
			get
			{
				return date;
			}

			set
			{
				date = value;
			}
		}

		public override bool Equals(object obj)
		{
			_BiosDateElement bde = obj as _BiosDateElement;
			bool ret = false;

			if(bde != null)
			{
				// Two null arrays are equal; null against non-null is not.
				ret = ( this.Date != null && bde.Date != null && this.Date.Length == bde.Date.Length);

				if ( ret )
				{
					// DateTime == compares ticks. The loop ends at the first unequal pair; for
					// example, two arrays of length 2 that differ only at index 1 end with ret
					// false. Two empty arrays skip the loop and are equal. Arrays of different
					// lengths reach the else branch and are unequal.
					for(int i = 0; i < this.Date.Length && ret != false; i ++)
						ret = this.Date[i] == bde.Date[i];
				}
				else
					ret = this.Date == null && bde.Date == null;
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
				return "_BiosDate";
			}
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get
			{
				return XmlPackageProcessor.RuleType.Method;
			}
		}

		#endregion
	}
}
