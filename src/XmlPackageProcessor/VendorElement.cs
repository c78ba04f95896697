/*
 * Holds a vendor string for a "Vendor" element. Equality is an ordinal, case-sensitive string
 * comparison through Object.Equals, and ToString is XmlEngine.GetXml output.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for VendorElement.
	/// </summary>
	[Serializable]
	public class VendorElement : IElement
	{
		/// <summary>
		/// Null until set; null equals only null.
		/// </summary>
		private string vendorValue;

		public string VendorValue
		{
			get
			{
				return vendorValue;
			}
			set
			{
				vendorValue = value;
			}
		}

		public override bool Equals(object obj)
		{
			VendorElement ve = obj as VendorElement;
			bool ret = false;

			if (ve != null)
				ret = Object.Equals(this.VendorValue, ve.VendorValue);

			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "Vendor";
			}
		}

		#endregion
	}
}
