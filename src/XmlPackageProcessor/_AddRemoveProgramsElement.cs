/*
 * A leaf rule of kind Method, serialized as "_AddRemovePrograms", that carries an array of id
 * strings. Two such rules are equal when Util.Misc.CompareArrays accepts their id arrays.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _AddRemoveProgramsElement.
	/// </summary>
	[Serializable]
	public class _AddRemoveProgramsElement : IRule, IElement
	{
		/// <summary>
		/// Null until assigned.
		/// </summary>
		private string[] id;

		public string[] Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public override bool Equals(object obj)
		{
			_AddRemoveProgramsElement aer = obj as _AddRemoveProgramsElement;

			bool ret = false;

			if(aer != null)
				ret = Util.Misc.CompareArrays(this.Id, aer.Id, false);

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

		#region IRule Members

		/// <summary>
		/// Method marks a leaf rule, as opposed to the LogicalEnclosure kind that And, Or and Not
		/// report.
		/// </summary>
		public RuleType RuleType
		{
			get
			{
				return XmlPackageProcessor.RuleType.Method;
			}
		}

		#endregion

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "_AddRemovePrograms";
			}
		}

		#endregion
	}
}
