namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Type of uninstallation types
	/// </summary>
	public enum UninstallType
	{
		///<summary>Uninstallation implemented using an *.inf file</summary>
		inf,
			
		///<summary>Uninstallation implemented with the Software Manager (using the Software.XML file)</summary>
		arp,
			
		///<summary>Uninstallation implemented using an *.cmd or *.bat file</summary>
		cmd
	}
}
