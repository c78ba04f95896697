/*
 * Describes a co-requisite rule by name, version and level, reports itself as a method-type rule
 * and renders as a _Coreq element through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _CoreqElement.
	/// </summary>
	[Serializable()]
	public class _CoreqElement: IRule, IElement
	{
		private string level;
		private string version;
		private string name;

		/// <summary>
		/// Unlike the level/version pairs in _HDDElement and similar rules, setting Level here
		/// leaves Version untouched, so both can hold values at once.
		/// </summary>
		public string Level
		{
			get { return this.level; }
			set { level = value; }
		}

		public string Version
		{
			get { return this.version; }
			set { this.version = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public override bool Equals(object obj)
		{
			_CoreqElement c = obj as _CoreqElement;
			bool result = false;

			// All three strings compare null-safely, so two fresh instances are equal.
			if (c != null)
				result = (Object.Equals(this.Level, c.Level) && Object.Equals(this.Version, c.Version) && Object.Equals(this.Name, c.Name));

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
			get { return "_Coreq"; }
		}

		#endregion
	}
}
