using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _EmbeddedControllerVersionElement.
	/// </summary>
	[Serializable()]
	public class _EmbeddedControllerVersionElement: IRule, IElement
	{
		/// <summary>
		/// Level and Version are exclusive arrays: setting one to non-null clears the other.
		/// </summary>
		private string[] level;
		private string[] version;


		public string[] Level
		{
			get { return this.level; }
			set 
			{ 
				this.level = value;
				if (value != null)
					this.version = null;
			}
		}

		public string[] Version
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
		/// Arrays are compared in any order. Two null arrays count as equal, but a null array never
		/// equals an empty one.
		/// </summary>
		public override bool Equals(object obj)
		{
			_EmbeddedControllerVersionElement c = obj as _EmbeddedControllerVersionElement;
			bool result = false;

			if (c != null)
				result = Misc.CompareArrays(this.Level, c.Level, false) && Misc.CompareArrays(this.Version, c.Version, false);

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
			get { return "_EmbeddedControllerVersion"; }
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get { return RuleType.Method; }
		}

		#endregion
		
	}
}
