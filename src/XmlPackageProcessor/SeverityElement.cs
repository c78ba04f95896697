/*
 * Stores a severity level for a "Severity" element. Equality compares only that level, and
 * ToString is XmlEngine.GetXml output.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for SeverityElement.
	/// </summary>
	[Serializable]
	public class SeverityElement : IElement
	{
		/// <summary>
		/// Defaults to SeverityType.Recomended.
		/// </summary>
		private SeverityType type = SeverityType.Recomended;

		public SeverityType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public override bool Equals(object obj)
		{
			SeverityElement se = obj as SeverityElement;

			bool ret = false;

			// The result is returned directly; ret is used only for the non-matching-type path.
			if(se != null)
				return this.Type == se.Type;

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
				return "Severity";
			}
		}

		#endregion
	}
}
