/*
 * Stores a reboot type for a "Reboot" element. Equality compares only that type, and ToString
 * renders through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for RebootElement.
	/// </summary>
	/// 
	[Serializable]
	public class RebootElement : IElement
	{
		/// <summary>
		/// Defaults to RebootType.Default, so new elements are equal to each other.
		/// </summary>
		private RebootType type = RebootType.Default;

		public RebootType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public override bool Equals(object obj)
		{
			RebootElement re = obj as RebootElement;

			bool ret = false;

			if(re != null)
				ret = (this.Type == re.Type);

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
				return "Reboot";
			}
		}

		#endregion
	}
}
