using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for RequiredFileNotFoundException.
	/// </summary>
	public class RequiredFileNotFoundException : Exception
	{
		/**
		 * Default constructor of RequiredFileNotFoundException
		 * */
		public RequiredFileNotFoundException():base()
		{

		}

		/**
		 * Constructor of RequiredFileNotFoundException
		 * @param msg the message to be shown when the exception is thrown
		 **/
		public RequiredFileNotFoundException(string msg): base(msg)
		{

		}

		/**
		 * Constructor of RequiredFileNotFoundException
		 * @param msg the message to be shown when the exception is thrown
		 * @param	innerException the inner exception
		 **/
		public RequiredFileNotFoundException(string msg, Exception innerException): base(msg, innerException)
		{

		}
	}
}
