using System;

namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// Thrown when no application name is given for the connection.
	/// </summary>
	public class NullReferenceApplicationIDException:System.Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public NullReferenceApplicationIDException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public NullReferenceApplicationIDException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public NullReferenceApplicationIDException(string message, Exception cause): base(message, cause)
		{
		}
	}

	/// <summary>
	/// Thrown when the share can not be reached.
	/// </summary>
	public class ConnectionFailureException:System.Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ConnectionFailureException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public ConnectionFailureException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public ConnectionFailureException(string message, Exception cause): base(message, cause)
		{
		}
	}
}
