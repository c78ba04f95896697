/*
 * Holds a list of registry keys for a method-type rule and renders it as a _RegistryKey element
 * through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _RegistryKeyElement.
	/// </summary>
	[Serializable()]
	public class _RegistryKeyElement: IRule, IElement
	{
		private string[] key;

		/// <summary>
		/// Equals compares keys in any order; two null arrays are equal.
		/// </summary>
		public string[] Key
		{
			get { return this.key; }
			set { this.key = value; }
		}

		public override bool Equals(object obj)
		{
			_RegistryKeyElement c = obj as _RegistryKeyElement;
			bool result = false;

			if (c != null)
				result = Misc.CompareArrays(this.Key, c.Key, false);

			return result;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			// Uses the array length, which order-free equality keeps the same for equal elements:
			// {"A","B"} and {"B","A"} both hash to 2, and a null list hashes to 0.
			return (this.Key == null) ? 0 : this.Key.Length;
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
			get { return "_RegistryKey"; }
		}

		#endregion
	}
}
