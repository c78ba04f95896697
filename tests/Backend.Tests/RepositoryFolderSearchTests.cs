/*
 * Tests RepositoryFolderSearch on file trees written under a temporary folder.
 * GetPackagesFromFolder returns only a descriptor named after its package folder and throws when
 * nothing is found. GetPackages searches subfolders only when its flag is set.
 */
using System;
using System.IO;
using Telrevex.Helpcenter.LocalRepository;
using Telrevex.Helpcenter.LocalRepositoryIndexProcessor;
using Telrevex.Helpcenter.Quest;
using Telrevex.Util.Log;
using Xunit;

namespace Telrevex.Tests
{
	public class RepositoryFolderSearchTests : IDisposable
	{
		private readonly string folder = TestFolder.Create();

		public RepositoryFolderSearchTests()
		{
			// Logger is static, so setting it here covers every call the tests make.
			RepositoryFolderSearch.Logger = new NullLogger();
		}

		private void Write(string path, string text)
		{
			path = Path.Combine(folder, path);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		[Fact]
		public void GetPackagesFromFolderFindsTheDescriptorNamedAfterEachPackageFolder()
		{
			Write("PKG1/readme.xml", "<Readme/>");
			// pkg1_2373.xml starts with its folder's name PKG1 in another case, readme.xml does
			// not, and PKG2 holds no XML. Its expected Size of 10 is the byte length of the text
			// <Package/>.
			Write("PKG1/pkg1_2373.xml", "<Package/>");
			Write("PKG2/notes.txt", "no descriptor");

			Descriptor[] found = RepositoryFolderSearch.GetPackagesFromFolder(folder);

			Assert.Single(found);
			Assert.Equal("pkg1_2373.xml", found[0].FileName);
			Assert.Equal(10, found[0].Size);
			// The URL ends in lower-case pkg1 even though the folder is PKG1.
			Assert.EndsWith("pkg1/pkg1_2373.xml", found[0].Url);
		}

		[Fact]
		public void GetPackagesFromFolderThrowsForAnEmptyFolder()
		{
			Assert.Throws<LocalRepositoryDatabaseException>(() => RepositoryFolderSearch.GetPackagesFromFolder(folder));
		}

		[Fact]
		public void GetPackagesSearchesSubfoldersOnlyWhenAsked()
		{
			Write("a.xml", "<Package/>");
			Write("PKG1/b.xml", "<Package/>");

			// a.xml sits at the top level and b.xml one folder down, so the search finds one file
			// without subfolders and two with them.
			Assert.Single(RepositoryFolderSearch.GetPackages(folder, false));
			Assert.Equal(2, RepositoryFolderSearch.GetPackages(folder, true).Length);
		}
	}
}
