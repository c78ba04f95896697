/*
 * Builds Descriptor arrays for package XML files in a local repository folder.
 * GetPackagesFromFolder takes at most one matching XML from each immediate subfolder and gives it
 * a path relative to the share. GetPackages instead lists the share's own XML files through
 * GetFiles, or walks every subfolder depth first through GetPackagesFromSubfolder, and both of
 * those give full paths. The static Logger is used without a null check, so it must be assigned
 * before GetPackagesFromFolder runs.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using Telrevex.Helpcenter.Quest;
using Telrevex.Helpcenter.LocalRepositoryIndexProcessor;
using Telrevex.Util.Log;

namespace Telrevex.Helpcenter.LocalRepository
{
	public class RepositoryFolderSearch
	{

		private const string XML_EXTENSION = ".xml";

		private static ILogger logger = null;
		public static ILogger Logger
		{
			get { return logger;  }
			set { logger = value; }
		}
		public RepositoryFolderSearch()
		{
		}
		#region M e t h o d s

		public static Descriptor[] GetPackagesFromFolder(string shareName)
		{
			string[] packageDirectories = Directory.GetDirectories(shareName);
			ArrayList descriptorList = new ArrayList();
			Descriptor descriptor = new Descriptor();
		
			// With no subfolders this throws instead of returning an empty array; XML files lying
			// directly in the share are not considered by this method.
			if(packageDirectories.Length==0)
			{
				logger.Log(Level.Severe,"The local repository folder is empty, an exception is going to be thrown");
				throw new LocalRepositoryDatabaseException("No database.xml file found, and no folders to search in");
			}

			for(int index = 0; index < packageDirectories.Length; index ++) 
			{
				try
				{
					DirectoryInfo packageDir = new DirectoryInfo(packageDirectories[index]);
					ArrayList files = new ArrayList(packageDir.GetFiles());
					foreach(FileInfo file in files) 
					{
						// The file must end in .xml and begin with its folder's name, both
						// compared case-insensitively; the break below keeps only the first such
						// file that GetFiles returns for each folder.
						if(file.Extension.ToLower(CultureInfo.InvariantCulture).Equals(XML_EXTENSION) && file.Name.ToLower(CultureInfo.InvariantCulture).StartsWith(packageDir.Name.ToLower(CultureInfo.InvariantCulture)))
						{
							if(logger.IsLoggeable(Level.Fine))
								logger.Log(Level.Fine,"Adding to candidate list->" + file.FullName);
							descriptor= new Descriptor();
							string fileToPath = file.FullName.ToLower(CultureInfo.InvariantCulture);
							string parentFolder = shareName.ToLower(CultureInfo.InvariantCulture);
							//For getting the relative path
							descriptor.Url=fileToPath.Substring(parentFolder.Length);
							// Both paths are lowercased before cutting, so the Url is lowercase:
							// share C:\Repo with file C:\Repo\Pkg1\pkg1.xml gives \pkg1\pkg1.xml,
							// while share C:\Repo\ gives pkg1\pkg1.xml, which this line turns into
							// \pkg1\pkg1.xml.
							descriptor.Url = descriptor.Url.StartsWith(@"\")?descriptor.Url:@"\" + descriptor.Url;
							descriptor.Size = (int)file.Length;
							descriptor.FileName = file.Name;
							descriptorList.Add(descriptor);
							break;
						}
					}
				}
				catch(Exception e)
				{
					logger.Log(Level.Severe,"An error ocurred while accesing a directory under " + 
						shareName + " for the directory " + 
						packageDirectories[index]);
					Console.WriteLine("An error ocurred while accesing the repository contents. Message->" +
						e.Message);
				}
			}
			return descriptorList.ToArray(typeof(Descriptor)) as Descriptor[];
		}

		private static ArrayList GetFiles(string shareName)
		{
			ArrayList descriptorList = new ArrayList();
			Descriptor descriptor = new Descriptor();
			DirectoryInfo packageDir = new DirectoryInfo(shareName);
			ArrayList files = new ArrayList(packageDir.GetFiles());
			foreach(FileInfo file in files) 
			{
				if(file.Extension.ToLower(CultureInfo.InvariantCulture).Equals(XML_EXTENSION))
				{
					descriptor= new Descriptor();
					// Unlike GetPackagesFromFolder, the Url here is the full path in its original
					// case.
					descriptor.Url=file.FullName;
					descriptor.Size = (int)file.Length;
					descriptor.FileName = file.Name;
					descriptorList.Add(descriptor);
				}
			}
			return descriptorList;
		}


		/// <summary>
		/// Appends the folder's own XML files before those of each subfolder, depth first, into the
		/// list passed in, which is also returned; errors are not caught here.
		/// </summary>
		public static ArrayList GetPackagesFromSubfolder(string shareName,ArrayList descriptorList)
		{
			string[] packageDirectories = Directory.GetDirectories(shareName);
			descriptorList.AddRange(GetFiles(shareName));
			foreach(string folder in packageDirectories)
				descriptorList=GetPackagesFromSubfolder(folder,descriptorList);
			return descriptorList;
		}

		public static Descriptor[] GetPackages(string shareName,bool searchPackageInSubfolder)
		{
			ArrayList descriptorList=new ArrayList();
			if(!searchPackageInSubfolder)
				descriptorList = GetFiles(shareName);
			else
				descriptorList = GetPackagesFromSubfolder(shareName,new ArrayList());
			return descriptorList.ToArray(typeof(Descriptor)) as Descriptor[];
		}
		#endregion
	}
}
