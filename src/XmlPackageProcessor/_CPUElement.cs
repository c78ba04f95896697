/*
 * A leaf rule of kind Method that carries an array of CPU type strings. Its element name is
 * "_CPUAddressWidth", not the class name. Equality passes both arrays to Util.Misc.CompareArrays.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _CPUAddressWidth.
	/// </summary>
	[Serializable]
	public class _CPUElement : IRule, IElement
	{
		/// <summary>
		/// Null until assigned.
		/// </summary>
		private string[] cpuTypes;

		public string[] CPUTypes
		{
			get
			{
				return cpuTypes;
			}
			set
			{
				cpuTypes = value;
			}
		}

		public override bool Equals(object obj)
		{
			_CPUElement cpu = obj as _CPUElement;
			bool ret = false;

			if(cpu != null)
				ret = XmlPackageProcessor.Util.Misc.CompareArrays(this.CPUTypes, cpu.CPUTypes, false);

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

		/// <summary>
		/// Callers that locate this rule by element name must use "_CPUAddressWidth".
		/// </summary>
		public string ElementName
		{
			get
			{
				return "_CPUAddressWidth";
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
