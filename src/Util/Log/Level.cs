namespace Telrevex.Util.Log 
{
	/// <summary>Severity levels</summary>
	public enum Level
	{
		/// <summary>Error level</summary>
		Severe = 6,
		
		/// <summary>Warning level</summary>
		Warning = 5,
		
		/// <summary>Info level</summary>
		Info = 4,
		
		/// <summary>Fine level</summary>
		Fine = 3,
		
		/// <summary>Finer level</summary>
		Finer = 2,
		
		/// <summary>Finest level</summary>
		Finest = 1
	}
}
