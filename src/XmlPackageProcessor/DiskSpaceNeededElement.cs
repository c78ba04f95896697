/*
 * Records a required disk space figure as a long under a "DiskSpaceNeeded" element. Equality is
 * plain numeric comparison of that figure, and ToString goes through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for FreeSpaceNeededElement.
	/// </summary>
	[Serializable]
	public class DiskSpaceNeededElement : IElement
	{
		/// <summary>
		/// Defaults to 0, so two freshly created elements are equal until one is given a value.
		/// </summary>
		private long space;

		public long Space
		{
			get
			{
				return space;
			}
			set
			{
				space = value;
			}
		}

		public override bool Equals(object obj)
		{
			DiskSpaceNeededElement dsne = obj as DiskSpaceNeededElement;

			bool ret = false;

			if(dsne != null)
				ret = (this.Space == dsne.Space);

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
				return "DiskSpaceNeeded";
			}
		}

		#endregion
	}
}
