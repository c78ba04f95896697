/*
 * A leaf rule of kind Method, serialized as "_Bios", that carries an array of level strings.
 * Equality passes both arrays to Util.Misc.CompareArrays.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _BiosElement.
	/// </summary>
	[Serializable]
	public class _BiosElement : IRule, IElement
	{
		/// <summary>
		/// Null until assigned.
		/// </summary>
		private string[] level;

		public string[] Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}

		public override bool Equals(object obj)
		{
			_BiosElement be = obj as _BiosElement;

			bool ret = false;

			// The field and the Level property hold the same array, so mixing them does not change
			// the result.
			if(be != null)
				ret = XmlPackageProcessor.Util.Misc.CompareArrays(this.level, be.Level, false);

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
				return "_Bios";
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
