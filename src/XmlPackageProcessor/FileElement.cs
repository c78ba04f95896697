/*
 * Describes one file by name, CRC string, language id and size. Two files are equal only when all
 * four match, and the hash uses the name alone.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for File.
	/// </summary>
	/// 
	[Serializable]
	public class FileElement : IElement
	{
		/// <summary>
		/// Defaults to Language.EN, so an element built without an id still compares against EN.
		/// </summary>
		private Language id = Language.EN;
		private string name;
		private string crc;
		private long size;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}

		}

		public string CRC
		{
			get
			{
				return crc;
			}
			set
			{
				crc = value;
			}
		}

		public Language Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public long Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		public override bool Equals(object obj)
		{
			FileElement fe = obj as FileElement;
			bool ret = false;

			if(fe != null)
				ret = Object.Equals(this.Name, fe.Name) &&
					Object.Equals(this.CRC, fe.CRC) &&
					(this.Id == fe.Id) &&
					(this.Size == fe.Size);

			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		/// <summary>
		/// Name is one of the fields Equals checks, so equal files always share a hash. A null name
		/// hashes to 0.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.Name == null) ? 0 : this.Name.GetHashCode();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "File";
			}
		}

		#endregion
	}
}
