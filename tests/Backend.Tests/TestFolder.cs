using System.IO;

namespace Telrevex.Tests
{
	/// <summary>
	/// A new empty folder for one test.
	/// </summary>
	internal static class TestFolder
	{
		public static string Create()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
