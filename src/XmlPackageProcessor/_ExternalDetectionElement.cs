/*
 * Describes an external detection rule as a value string plus an integer return code, rendered as
 * an _ExternalDetection element through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _ExternalDetectionElement.
	/// </summary>
	[Serializable()]
	public class _ExternalDetectionElement: IRule, IElement
	{
		private string val;
		/// <summary>
		/// Defaults to 0 until set, so an element whose code was never set matches one whose code
		/// was set to 0.
		/// </summary>
		private int rc;

		public string Value
		{
			get { return this.val; }
			set { this.val = value; }
		}

		public int RC
		{
			get { return this.rc; }
			set { this.rc = value; }
		}

		public override bool Equals(object obj)
		{
			_ExternalDetectionElement c = obj as _ExternalDetectionElement;
			bool result = false;

			// Value is compared with Object.Equals, so two null values match.
			if (c != null)
				result = (Object.Equals(this.Value, c.Value) && this.RC == c.RC);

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
			get { return "_ExternalDetection"; }
		}

		#endregion
	}
}
