/*
 * Holds a list of operating system names for a method-type rule and renders it as an _OS element
 * through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _OSElement.
	/// </summary>
	[Serializable()]
	public class _OSElement: IRule, IElement
	{
		/// <summary>
		/// The order of names does not matter for Equals.
		/// </summary>
		private string[] osNames;

		public string[] OsNames
		{
			get { return this.osNames; }
			set { this.osNames = value; }
		}

		public override bool Equals(object obj)
		{
			_OSElement c = obj as _OSElement;
			bool result = false;

			// Misc.CompareArrays without order: {"a","b"} equals {"b","a"}, two null lists are
			// equal, and a null list differs from an empty one.
			if (c != null)
				result = Misc.CompareArrays(this.OsNames, c.OsNames, false);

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
			get { return "_OS"; }
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get
			{
				return RuleType.Method;
			}
		}

		#endregion
	}
}
