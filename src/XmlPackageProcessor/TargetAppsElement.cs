/*
 * Lists the names of target applications for a "TargetApps" element. Equality is whatever
 * Util.Misc.CompareArrays decides for the two name arrays, and ToString comes from
 * XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for TargetAppsElement.
	/// </summary>
	[Serializable]
	public class TargetAppsElement : IElement
	{
		/// <summary>
		/// Null until assigned.
		/// </summary>
		private string[] names;

		public string[] Names
		{
			get
			{
				return names;
			}
			set
			{
				names = value;
			}
		}

		public override bool Equals(object obj)
		{
			TargetAppsElement aApp = obj as TargetAppsElement;

			bool ret = false;
			if (aApp != null)
				ret = Util.Misc.CompareArrays(this.Names, aApp.Names, false);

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
				return "TargetApps";
			}
		}

		#endregion
	}
}
