using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This rule detects the presence and version of a Driver on the User System with the specified name.
	/// </summary>
	[Serializable()]
	public class _DriverElement: IRule, IElement
	{
		/// <summary>
		/// File and ServiceName are exclusive: setting either one to non-null clears the other, so
		/// a driver is identified by only one of them.
		/// </summary>
		private string file;
		private string serviceName;
		private string level;
		private string version;
		/// <summary>
		/// Defaults to the moment of construction, so two new instances rarely have equal dates.
		/// </summary>
		private DateTime date = DateTime.Now;
		private bool hasDate = false;

		public string File
		{
			get { return this.file; }
			set
			{
				this.file = value;
				if (value != null)
					this.serviceName = null;
			}
		}

		public string ServiceName
		{
			get { return this.serviceName; }
			set
			{
				this.serviceName = value;
				if (value != null)
					this.file = null;
			}
		}

		/// <summary>
		/// Level and Version are exclusive in the same way; assigning null leaves the other one
		/// untouched.
		/// </summary>
		public string Level
		{
			get { return this.level; }
			set 
			{ 
				this.level = value;
				if (value != null)
					this.version = null;
			}
		}

		public string Version
		{
			get { return this.version; }
			set 
			{ 
				this.version = value;
				if (value != null)
					this.level = null;
			}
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
		/// Indicate if it has date version
		/// </summary>
		public bool HasDate
		{
			get { return this.hasDate; }
			set { this.hasDate= value; }
		}

		/// <summary>
		/// Date is compared only when HasDate is set.
		/// </summary>
		public override bool Equals(object obj)
		{
			_DriverElement c = obj as _DriverElement;
			bool result = false;

			if (c != null)
				result = (Object.Equals(this.Level, c.Level) && Object.Equals(this.Version, c.Version) && Object.Equals(this.File, c.File)
					&& Object.Equals(this.ServiceName, c.ServiceName) && this.HasDate == c.HasDate
					&& (!this.HasDate || Object.Equals(this.Date, c.Date)));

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
			get { return "_Driver"; }
		}

		#endregion
	}
}
