namespace Telrevex.ConnectionSettings
{
	/// <summary>
	/// Retrieves the connection settings for a specific url
	/// </summary>
	public interface IConnectionSettings
	{
		/// <summary>
		/// The method returns the connection settings for a specific url
		/// </summary>
		/// <param name="url">the url for which we want to retrieve the connection settings</param>
		/// <returns>A ConnectionSettingsBean instance which contains the connection settings</returns>
		ConnectionSettingsBean GetConnectionForURL(string url);
	}
}
