using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This rule detects the presence and the date version for the specified file
	/// on the User System.
	/// </summary>
	[Serializable()]
	public class _FileDateElement: IRule, IElement
	{
		private string file;
		/// <summary>
		/// Defaults to the moment of construction, so Equals depends on when the instance was
		/// created unless Date is assigned.
		/// </summary>
		private DateTime date = DateTime.Now;
		private short timeZone;

		/// <summary>
		/// The file must be specified with a fully qualified path
		/// </summary>
		public string File
		{
			get { return this.file; }
			set { this.file = value; }
		}

		/// <summary>
		/// This is the date the rom image was originally created in memory
		/// </summary>
		public DateTime Date
		{
			get { return this.date; }
			set { this.date = value; }
		}

		/// <summary>
		/// This element signifies the time zone.
		/// Offset is hours from GMT - between -12 and +13 (inclusive).
		/// Positive numbers (and 0) are east of GMT, and negative numbers 
		/// (below -1) are west of GMT.
		///
		/// When doing the DETECTION, the timezones must match.
		/// TimeZone "UK" would be GMT; given as an offset value, that is TimeZone of 0.
		/// </summary>
		public short TimeZone
		{
			get { return this.timeZone; }
			// Accepts only -12 through 13 inclusive; any other value throws and keeps the previous
			// zone. For example, 13 is stored and 14 throws. The default of 0 is GMT.
			set 
			{ 
				if (value >= -12 && value <= 13)
					this.timeZone = value; 
				else
					throw new ArgumentException("The time zone must be within the values -11 to +13");
			}
		}

		/// <summary>
		/// Date is compared exactly with ==, down to the tick, together with File and TimeZone.
		/// </summary>
		public override bool Equals(object obj)
		{
			_FileDateElement c = obj as _FileDateElement;
			bool result = false;

			if (c != null)
				result = Object.Equals(this.File, c.File) && this.Date == c.Date && this.TimeZone == c.TimeZone;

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

		
		#region IRule Members

		public RuleType RuleType
		{
			get { return RuleType.Method; }
		}

		#endregion

		#region IElement Members

		public string ElementName
		{
			get { return "_FileDate"; }
		}


		#endregion
	}
}
