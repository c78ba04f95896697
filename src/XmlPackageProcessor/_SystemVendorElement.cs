using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _SystemVendorElement.
	/// </summary>
	[Serializable()]
	public class _SystemVendorElement: IRule, IElement
	{
		private string[] name;

		/// <summary>
		/// Vendor names are compared in any order; two null arrays count as equal.
		/// </summary>
		public string[] Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public override bool Equals(object obj)
		{
			_SystemVendorElement c = obj as _SystemVendorElement;
			bool result = false;

			if (c != null)
				result = Misc.CompareArrays(this.Name, c.Name, false);

			return result;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return (this.Name == null) ? 0 : this.Name.Length;
		}

		#region IElement Members

		public string ElementName
		{
			get { return "_SystemVendor"; }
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
