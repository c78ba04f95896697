using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This element detects if the User System is a supported Operating System other than that defined by the _OS.
	/// Example, this condition can detect if the User System is a Windows XP when only one has support for it.
	/// </summary>
	[Serializable()]
	public class _SupportedSystemsElement: IRule, IElement
	{
		private string[] system;

		/// <summary>
		/// Equals compares entries in any order.
		/// </summary>
		public string[] System
		{
			get { return this.system; }
			set { this.system = value; }
		}

		/// <summary>
		/// Two null arrays are equal; null against an empty array is not.
		/// </summary>
		public override bool Equals(object obj)
		{
			_SupportedSystemsElement c = obj as _SupportedSystemsElement;
			bool result = false;

			if (c != null)
				result = Misc.CompareArrays(this.System, c.System, false);

			return result;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return (this.System == null) ? 0 : this.System.Length;
		}

		#region IElement Members

		public string ElementName
		{
			get { return "_SupportedSystems"; }
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get { return RuleType.Method; }
		}

		#endregion
	}
}
