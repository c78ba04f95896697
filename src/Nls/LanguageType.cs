namespace Telrevex.Nls
{
	/// <summary>
	/// Type of language
	/// </summary>
	public enum LanguageType
	{
		/// <summary>Overrided</summary>
		Override,
		
		/// <summary>Operating System</summary>
		OS,
		
		/// <summary>Default Language</summary>
		Default,
		
		/// <summary>English</summary>
		English,
		
		/// <summary>Error</summary>
		Error
	}
}
