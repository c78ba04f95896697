using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for InvalidPackageException.
	/// </summary>
	public class InvalidPackageException : Exception
	{

		/**
		 * Default constructor of InvalidPackageException
		 * */
		public InvalidPackageException():base()
		{

		}

		/**
		 * Constructor of InvalidPackageException
		 * @param msg the message to be shown when the exception is thrown
		 **/
		public InvalidPackageException(string msg): base(msg)
		{

		}

		/**
		 * Constructor of InvalidPackageException
		 * @param msg the message to be shown when the exception is thrown
		 * @param	innerException the inner exception
		 **/
		public InvalidPackageException(string msg, Exception innerException): base(msg, innerException)
		{

		}

	}
}
