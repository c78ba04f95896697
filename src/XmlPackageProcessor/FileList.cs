using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for FileList.
	/// </summary>
	/// 
	[Serializable]
	public class FileList: ElementList
	{
		/// <summary>
		/// Fixed at construction and not used in Equals, which compares only the list contents.
		/// </summary>
		private FileListType type;

		private Language defaultLanguage = Language.EN;

		/**
		 * Constructor
		 * */ 
		public FileList(FileListType type)
		{
			this.type = type;
		}

		/**
		 * Constructor with a list of files
		 * */ 
		public FileList(FileListType type, FileElement[] files)
		{
			// The files array goes into a new list, so adding or removing entries later does not
			// alter the caller's array.
			list = new ArrayList(files);
			this.type = type;
		}

		/**
		 * Gets the type of the file list
		 * @returns type FileListType of this file list
		 * */ 
		public FileListType Type
		{
			get
			{
				return type;
			}
		}

		/**
		 * Gets or sets the default lanugage
		 **/
		public Language Default
		{
			get
			{
				return this.defaultLanguage;
			}
			set
			{
				this.defaultLanguage = value;
			}
		}

		public FileElement this[int i]
		{
			get
			{
				return (FileElement)getElementAt(i);
			}
			set
			{
				addElementAt(i, value);
			}
		}


	}
}
