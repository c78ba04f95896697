namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Type of a file list
	/// </summary>
	public enum FileListType
	{
		///<summary>A list designed for installer files</summary>
		Installer,
			
		///<summary>A list designed for license files</summary>
		License,
			
		///<summary>A list designed for readme files</summary>
		Readme,
			
		///<summary>A list designed for external packages</summary>
		External
	}
}
