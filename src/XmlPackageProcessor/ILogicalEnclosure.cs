namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// An element capable of enclosing a other rules
	/// </summary>
	public interface ILogicalEnclosure
	{
		/// <summary>
		/// Set or gets the <see cref="RuleList"/> of that element
		/// </summary>
		RuleList Rules
		{
			// Read and written through the same property, so callers may replace the whole list.
			get;
			set;
		}
	}
}
