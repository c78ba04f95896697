namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Different installation types
	/// </summary>
	public enum InstallType
	{
		///<summary>Installation using an *.inf file</summary>
		inf,
		
		///<summary>Installation using an *.exe file</summary>
		shell,
			
		///<summary>Installation using an *.bat or *.cmd file</summary>
		cmd
	}
}
