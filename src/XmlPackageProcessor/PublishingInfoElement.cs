/*
 * Holds three lists used for publishing: OS names, MTM strings and OS languages. The two string
 * arrays are compared through Util.Misc.CompareArrays. The language array is compared here,
 * position by position.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PublishingInfoElement.
	/// </summary>
	[Serializable]
	public class PublishingInfoElement : IElement
	{
		/// <summary>
		/// All three arrays start null.
		/// </summary>
		private string[] oss;
		private string[] mtms;
		private Language[] osLangs;
		
		public string[] OSs
		{
			get
			{
				return oss;
			}
			set
			{
				oss = value;
			}
		}

		public string[] MTMs
		{
			get
			{
				return mtms;
			}
			set
			{
				mtms = value;
			}
		}

		public Language[] OSLangs
		{
			get
			{
				return osLangs;
			}
			set
			{
				osLangs = value;
			}

		}

		public override bool Equals(object obj)
		{
			PublishingInfoElement pie = obj as PublishingInfoElement;
			
			bool ret = false;

			if(pie != null)
			{
				ret = Util.Misc.CompareArrays(this.OSs, pie.OSs, false) &&
					Util.Misc.CompareArrays(this.MTMs, pie.MTMs, false);

				// Language arrays of different lengths, or null against non-null, are unequal.
				if ( ret && this.OSLangs != null && pie.OSLangs != null
					&& this.OSLangs.Length == pie.OSLangs.Length)
				{
					// The loop stops at the first mismatch. For example, [EN, FR] against [EN, DE]
					// is true at index 0, false at index 1, and the loop ends with ret false. Two
					// empty arrays pass with no iterations.
					for (int i = 0; i < this.OSLangs.Length && ret != false; i++)
						ret = this.OSLangs[i].Equals(pie.OSLangs[i]);
				}
				else if ( ret )
					ret = this.OSLangs == null && pie.OSLangs == null;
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
				return "PublishingInfo";
			}
		}

		#endregion
	}
}
