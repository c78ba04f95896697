namespace Telrevex.ConnectionSettings
{
	/// <summary>
	/// Holds the host that a download connects through: the proxy's address and port,
	/// or an empty address for a direct connection.
	/// </summary>
	public class ConnectionSettingsBean
	{
		#region Fields
		private string hostAddress = "";
		private int hostPort = 0;
		#endregion

		#region Properties
		/// <summary>Address of the proxy host; empty for a direct connection</summary>
		public string HostAddress
		{
			get { return hostAddress; }
			set { hostAddress = value; }
		}

		/// <summary>Port of the proxy host</summary>
		public int HostPort
		{
			get { return hostPort; }
			set { hostPort = value; }
		}
		#endregion
	}
}
