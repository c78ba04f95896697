/*
 * Describes an INF file, a manufacturer and a set of device descriptions for one language, EN
 * unless set, and renders them as an INFCmd XML element through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This element will be used only in subcomponents of type Windows Driver.
	/// </summary>
	[Serializable()]
	public class INFCmdElement: IElement
	{
		private string infFile;
		private string mfg;
		/// <summary>
		/// Compared by Misc.CompareArrays without order: two null arrays are equal, a null array
		/// never equals an empty one, and arrays of different length give false before any entry is
		/// checked.
		/// </summary>
		private string[] deviceDesc;
		private Language id = Language.EN;

		public string INFfile
		{
			get { return this.infFile; }
			set { this.infFile = value; }
		}

		public string MFG
		{
			get { return this.mfg; }
			set { this.mfg = value; }
		}

		public string[] DeviceDesc
		{
			get { return this.deviceDesc; }
			set { this.deviceDesc = value; }
		}

		public Language Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		/// <summary>
		/// DeviceDesc entries may appear in any order.
		/// </summary>
		public override bool Equals(object obj)
		{
			INFCmdElement c = obj as INFCmdElement;
			bool result = false; 

			// INFfile and MFG use the null-safe Object.Equals, so two unset values match.
			if (c != null)
				result = this.Id == c.Id && Object.Equals(this.INFfile, c.INFfile) && Object.Equals(this.MFG, c.MFG) && Misc.CompareArrays(this.DeviceDesc, c.DeviceDesc, false);

			return result;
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
			get { return "INFCmd"; }
		}

		#endregion
	}
}
