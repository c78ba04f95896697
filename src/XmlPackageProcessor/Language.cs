namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Supported languages
	/// </summary>
	public enum Language
	{
		/// <summary>EN</summary>
		EN,
		/// <summary>FR</summary>
		FR,
		/// <summary>IT</summary>
		IT,
		/// <summary>DE</summary>
		DE,
		/// <summary>ES</summary>
		ES,
		/// <summary>NO</summary>
		NO,
		/// <summary>SV</summary> 
		SV,
		/// <summary>FI</summary>
		FI,
		/// <summary>DA</summary>
		DA,			
		/// <summary>NL</summary>
		NL,
		/// <summary>PTB</summary>
		PTB,
		/// <summary>PTG</summary>
		PTG,		
		/// <summary>AR</summary>
		AR,
		/// <summary>CS</summary> 
		CS,
		/// <summary>EL</summary>
		EL,
		/// <summary>HE</summary> 
		HE,
		/// <summary>HU</summary>
		HU,
		/// <summary>PL</summary>
		PL,
		/// <summary>RU</summary>
		RU,
		/// <summary>TR</summary>
		TR,
		/// <summary>JP</summary> 
		JP,
		/// <summary>KO</summary>
		KO,
		/// <summary>CHS</summary>
		CHS,
		/// <summary>CHT</summary>
		CHT
	}
}
