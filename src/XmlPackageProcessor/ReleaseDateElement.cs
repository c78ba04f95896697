/*
 * Stores a release date under a "ReleaseDate" element. Equality uses DateTime.Equals, which
 * compares ticks, and ToString goes through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for ReleaseDateElement.
	/// </summary>
	[Serializable]
	public class ReleaseDateElement : IElement
	{
		/// <summary>
		/// Set to the clock time at construction. Two elements created at different moments compare
		/// unequal unless Date is assigned.
		/// </summary>
		private DateTime date = DateTime.Now;

		public DateTime Date
		{
			get
			{
				return date;
			}

			set
			{
				date = value;
			}
		}

		public override bool Equals(object obj)
		{
			ReleaseDateElement rde = obj as ReleaseDateElement;

			bool ret = false;

			if(rde != null)
				ret = this.Date.Equals(rde.Date);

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
				return "ReleaseDate";
			}
		}

		#endregion
	}
}
