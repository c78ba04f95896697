namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Different types of registry keys
	/// </summary>
	public enum KeyType
	{
		/// <summary>String</summary>
		REG_SZ,
		/// <summary>Binary</summary> 
		REG_BINARY,
		/// <summary>DWord</summary>
		REG_DWORD,
		/// <summary>Expandable</summary>
		REG_EXPAND_SZ
	}
}
