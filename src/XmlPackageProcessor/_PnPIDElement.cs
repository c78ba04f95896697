/*
 * Holds a Plug and Play device ID for a method-type rule and renders it as a _PnPID element
 * through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This method detects a Plug and Play device with the specified unique device ID.
	/// </summary>
	[Serializable()]
	public class _PnPIDElement: IRule, IElement
	{
		private string pnpId;

		public string PnPId
		{
			get { return this.pnpId; }
			set { this.pnpId = value; }
		}

		public override bool Equals(object obj)
		{
			_PnPIDElement c = obj as _PnPIDElement;
			bool result = false;

			// Equality rests only on the ID string, compared with the null-safe Object.Equals, so
			// two instances without an ID are equal.
			if (c != null)
				result = Object.Equals(this.PnPId, c.PnPId);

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
			get { return "_PnPID"; }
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
