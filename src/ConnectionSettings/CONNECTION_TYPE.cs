namespace Telrevex.ConnectionSettings
{
	/// <summary>Connection types</summary>
    public enum CONNECTION_TYPE
	{ 

		///<summary>Connection without proxy</summary>
		DIRECT,
		
		///<summary>Proxy Connection</summary>
		PROXY,
		
		///<summary>Socks connection</summary>
		SOCK
	}
}
