namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Type of rule
	/// </summary>
	public enum RuleType
	{
		///<summary>A rule that can enclose other rules using OR, AND operators</summary>
		LogicalEnclosure,
		///<summary>A rule designed for a specific method (software, hardware, process, etc.)</summary>
		Method
	}
}
