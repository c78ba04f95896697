using Telrevex.ConnectionSettings;

namespace Telrevex.FileDownloader
{
	/// <summary>
	/// Gives the file downloader for a connection
	/// </summary>
	public class FactoryFileDownloader
	{
		#region Methods
		/// <summary>
		/// Returns a new downloader that connects with the given settings
		/// </summary>
		/// <param name="connection">The connection settings to download with</param>
		/// <returns>A SocksFileDownloader holding the settings</returns>
		public static IFileDownloader GetInstance(ConnectionSettingsBean connection)
		{
			IFileDownloader fileDownloader = new SocksFileDownloader();
			fileDownloader.connectionSettingsBean = connection;
			return fileDownloader;
		}
		#endregion
	}
}
