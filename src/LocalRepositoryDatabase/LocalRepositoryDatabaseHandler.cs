namespace Telrevex.LocalRepositoryDatabase
{
	/// <summary>
	/// Managers an event
	/// </summary>
	public delegate void DatabaseEvent(int total, int current);	
}
