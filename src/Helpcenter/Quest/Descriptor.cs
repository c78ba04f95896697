using System;
using System.Text;

namespace Telrevex.Helpcenter.Quest
{
	/// <summary>
	/// Value object that stores information of a driver, patch or device found by an Quest Response.
	/// </summary>
	public class Descriptor
	{

		/// <summary>
		/// All fields start null or 0 until set. QuestResponse fills them from the server reply,
		/// and RepositoryFolderSearch fills only FileName, Size and Url.
		/// </summary>
		private string fileName;
        private string fileDescription;
        private string version;
        private string releaseDate;
        /// <summary>
        /// An int, so sizes above int.MaxValue cannot be held.
        /// </summary>
        private int size;
        /// <summary>
        /// The server's relative path, or for local folders either a lower-case path starting with
        /// a backslash or a full file path.
        /// </summary>
        private string url;
        private string mode;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Descriptor()
        {
        }

        /// <summary>
        /// The File Description of the package to be downloaded 
        /// </summary>
        public string FileDescription
        {
            get { return fileDescription; }
            set { fileDescription = value; }	
        }
		
		/// <summary>
        /// The Filename of the package to be downloaded 
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }	
        }
		
		/// <summary>
        /// The mode of the package to be downloaded 
        /// </summary>
        public string Mode
        {
            get { return mode; }
            set { mode = value; }	
        }

        /// <summary>
        /// The ReleaseDate of the package to be downloaded
        /// </summary>
        public string ReleaseDate
        {
            get { return releaseDate; }
            set { releaseDate = value; }	
        }

        /// <summary>
        /// The Size of the package to be downloaded 
        /// </summary>
        public int Size
        {
            get { return size; }
            set { size = value; }	
        }

        /// <summary>
        /// The Url of the package to be downloaded 
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }	
        }

        /// <summary>
        /// The Version of the package to be downloaded 
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }	
        }

        /// <summary>
        /// Returns all the atributs of the Descriptor as a String
        /// </summary>
        /// <returns>Descriptor as String</returns>
		public override string ToString() 
		{
			// Each field starts on a new line. Null fields print as an empty value after the
			// label, because string concatenation treats null as empty.
			StringBuilder strB = new StringBuilder();
			strB.Append("\nFileName: " + FileName);
			strB.Append("\nFileDescription: " + FileDescription);
			strB.Append("\nMode: " + Mode);
			strB.Append("\nReleaseDate: " + ReleaseDate);
			strB.Append("\nSize: " + Size);
			strB.Append("\nUrl: " + Url);
			strB.Append("\nVersion: " + Version);
			return strB.ToString();
		}
	}
}
