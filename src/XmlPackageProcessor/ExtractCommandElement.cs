/*
 * Carries one command string for an "ExtractCommand" element. Equality compares the strings
 * through Object.Equals: ordinal and case-sensitive, with null equal only to null. ToString
 * returns XmlEngine.GetXml output.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for ExtractCommandElement.
	/// </summary>
	[Serializable]
	public class ExtractCommandElement : IElement
	{
		/// <summary>
		/// Null until set; a null command equals only another null command.
		/// </summary>
		private string command;

		public string Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}

		public override bool Equals(object obj)
		{
			ExtractCommandElement ece = obj as ExtractCommandElement;

			bool ret = false;

			if(ece != null)
				ret = Object.Equals(this.Command, ece.Command);

			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "ExtractCommand";
			}
		}

		#endregion
	}
}
