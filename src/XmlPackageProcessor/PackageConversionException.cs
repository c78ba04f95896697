using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PackageConversionException.
	/// </summary>
	public class PackageConversionException : Exception
	{
		/**
		 * Default constructor of PackageConversionException
		 * */
		public PackageConversionException():base()
		{

		}

		/**
		 * Constructor of PackageConversionException
		 * @param msg the message to be shown when the exception is thrown
		 **/
		public PackageConversionException(string msg): base(msg)
		{

		}

		/**
		 * Constructor of PackageConversionException
		 * @param msg the message to be shown when the exception is thrown
		 * @param	innerException the inner exception
		 **/
		public PackageConversionException(string msg, Exception innerException): base(msg, innerException)
		{

		}
	}
}
