namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Interface that represent and Xml Element.
	/// </summary>
	public interface IElement
	{
		/// <summary>
		/// Gets the ElementName of the Xml element represented by the implementator
		/// of this interface. MUST NOT return null or an empty string.
		/// </summary>
		string ElementName
		{
			// Read-only here; implementers must never return null or an empty string.
			get;
		}
	}
}
