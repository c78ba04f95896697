using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This rule detects the presence and the date version for the specified file
	/// on the User System.
	/// </summary>
	[Serializable()]
	public class _FileVersionElement: IRule, IElement
	{
		private string file;
		private string level;
		private string version;

		/// <summary>
		/// The file must be specified with a fully qualified path
		/// </summary>
		public string File
		{
			get { return this.file; }
			set { this.file = value; }
		}

		/// <summary>
		/// Level and Version are exclusive: assigning a non-null value to one clears the other, so
		/// at most one is set. Null leaves the other as it is.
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
		/// Equal only when File, Level and Version all match; null equals null.
		/// </summary>
		public override bool Equals(object obj)
		{
			_FileVersionElement c = obj as _FileVersionElement;
			bool result = false;

			if (c != null)
				result = (Object.Equals(this.File, c.File) && Object.Equals(this.Level, c.Level) && Object.Equals(this.Version, c.Version));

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
			get { return "_FileVersion"; }
		}

		#endregion
	}
}
