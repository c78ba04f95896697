using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This method detects the presence of the specified file on the 
	/// User System.
	/// </summary>
	[Serializable()]
	public class _FileExistsElement: IRule, IElement
	{
		/// <summary>
		/// The only criterion for this rule; the path is not checked here.
		/// </summary>
		private string file;

		/// <summary>
		/// The file must be specified with a fully qualified path.
		/// </summary>
		public string File
		{
			get { return this.file; }
			set { this.file = value; }
		}

		/// <summary>
		/// Two elements with null File are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			_FileExistsElement c = obj as _FileExistsElement;
			bool result = false;

			if (c != null)
				result = Object.Equals(this.File, c.File);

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
			get { return "_FileExists"; }
		}

		#endregion
	}
}
