/*
 * Groups four FileLists: installers, readmes, licenses and externals. Equality needs every pair to
 * match through Object.Equals, which passes to ElementList.Equals.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for FilesElement.
	/// </summary>
	[Serializable]
	public class FilesElement : IElement
	{
		/// <summary>
		/// These four lists start as null. Two FilesElements that both leave a list unset still
		/// match on that list.
		/// </summary>
		private FileList installers;
		private FileList readmes;
		private FileList licenses;
		private FileList externals;

		public FileList Installers
		{
			get
			{
				return installers;
			}
			set
			{
				installers = value;
			}
		}

		public FileList Readmes
		{
			get
			{
				return readmes;
			}
			set
			{
				readmes = value;
			}
		}

		public FileList Licenses
		{
			get
			{
				return licenses;
			}
			set
			{
				licenses = value;
			}
		}

		public FileList Externals
		{
			get
			{
				return externals;
			}
			set
			{
				externals = value;
			}
		}

		public override bool Equals(object obj)
		{
			FilesElement fe = obj as FilesElement;

			bool ret = false;

			// ElementList.Equals requires the same runtime type and compares only the stored
			// elements. A FileList's Type and Default language do not take part, so lists that
			// differ only in those compare equal.
			if(fe != null)
				ret = (Object.Equals(this.Installers, fe.Installers) &&
					Object.Equals(this.Readmes, fe.Readmes) &&
					Object.Equals(this.Licenses, fe.Licenses) &&
					Object.Equals(this.Externals, fe.Externals));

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
				return "Files";
			}
		}

		#endregion
	}
}
