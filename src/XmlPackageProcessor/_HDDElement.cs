/*
 * Describes a hard-disk detection rule by model plus either a level or a version, rendered as an
 * _HDD element through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _HDDElement.
	/// </summary>
	[Serializable()]
	public class _HDDElement: IRule, IElement
	{
		private string model;
		private string level;
		private string version;

		public string Model
		{
			get { return this.model; }
			set { this.model = value; }
		}

		public string Level
		{
			get { return this.level; }
			set 
			{ 
				this.level = value; 
				// Level and Version exclude each other: Version = "2" followed by Level = "1"
				// leaves Version null, while assigning null clears neither field.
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
					level = null;
			}
		}

		public override bool Equals(object obj)
		{
			_HDDElement c = obj as _HDDElement;
			bool result = false;

			// Each field compares null-safely, so fields cleared by the setters still match.
			if (c != null)
				result = Object.Equals(this.Model, c.Model) && Object.Equals(this.Level, c.Level) && Object.Equals(this.Version, c.Version);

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
			get { return "_HDD"; }
		}

		#endregion
	}
}
