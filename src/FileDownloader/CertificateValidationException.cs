using System;

namespace Telrevex.FileDownloader
{
	/// <summary>
	/// Thrown when the server's certificate is not one of the accepted certificates.
	/// </summary>
	public class CertificateValidationException:System.Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public CertificateValidationException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public CertificateValidationException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public CertificateValidationException(string message, Exception cause): base(message, cause)
		{
		}
	}
}
