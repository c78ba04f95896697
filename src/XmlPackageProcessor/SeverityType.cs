namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Type Severeties
	/// </summary>
	public enum SeverityType
	{
			/// <summary>Critical</summary>
		Critical = 1,
			/// <summary>Recomended</summary>
		Recomended,
			/// <summary>Optional</summary>
		Optional,
			/// <summary>Extra</summary>
		Extra = 9
	}
}
