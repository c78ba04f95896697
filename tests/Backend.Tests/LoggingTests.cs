/*
 * Checks that TelrevexLogger filters by level: with the level set to Warning, a Severe record
 * reaches the log file and an Info record does not.
 */
using System.IO;
using Telrevex.Util.Log;
using Xunit;

namespace Telrevex.Tests
{
	public class LoggingTests
	{
		[Fact]
		public void TelrevexLoggerWritesRecordsAtOrAboveItsLevel()
		{
			string file = Path.GetTempFileName();
			TelrevexLogger logger = new TelrevexLogger(file);
			logger.CurrentLevel = Level.Warning;
			logger.Log(Level.Info, "below the level");
			logger.Log(Level.Severe, "above the level");
			string text;
			// FileShare.ReadWrite lets this read open the file even if the logger still has it
			// open for writing.
			using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				text = new StreamReader(stream).ReadToEnd();
			Assert.Contains("Message: above the level", text);
			Assert.DoesNotContain("below the level", text);
		}
	}
}
