namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Interface that represent and Xml rules
	/// </summary>
	public interface IRule : IElement
	{
		/// <summary>
		/// Gets the RuleType of the Xml element represented by the implementator
		/// of this interface.
		/// </summary>
		RuleType RuleType
		{
			// Lets callers tell enclosures of other rules apart from method rules without type
			// checks.
			get;
		}
	}
}
