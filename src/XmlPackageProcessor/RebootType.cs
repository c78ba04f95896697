namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Type of reboot
	/// </summary>
	public enum RebootType
	{
			/// <summary>The default reboot</summary>
		Default,
			/// <summary>Force reboot</summary>
		RebootForced,
			/// <summary>Reserved</summary>
		Reserved,
			/// <summary>Reboot required</summary>
		RebootRequired,
			/// <summary>Shutdown</summary>
		Shutdown
	}
}
