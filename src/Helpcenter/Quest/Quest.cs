using System;

namespace Telrevex.Helpcenter.Quest
{
	/// <summary>
	/// Valued Object of a UnknownException.
	/// </summary>
	public class UnknownException:System.Exception
	{
        /// <summary>
        /// Default constructor
        /// </summary>
        public UnknownException()
        {
        }

        /// <summary>
        /// Constructor with custom error message
        /// </summary>
        /// <param name="message">Custom error message</param>
        public UnknownException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with custom error message and causing Exception
        /// </summary>
        /// <param name="message">Custom error message</param>
        /// <param name="cause">The Exception that this UnknownException encapsulates</param>
        public UnknownException(string message, Exception cause): base(message, cause)
        {
        }
	}

	/// <summary>
	/// Valued Object of a InvalidCertificateException.
	/// </summary>
	public class InvalidCertificateException:System.Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public InvalidCertificateException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public InvalidCertificateException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public InvalidCertificateException(string message, Exception cause): base(message, cause)
		{
		}
	}

	/// <summary>
	/// Valued Object of the MovedPermanentlyException.
	/// </summary>
	public class MovedPermanentlyException:System.Exception
	{
		/// <summary>
		/// Taken from the Location response header, or from the SOAP fault's data element.
		/// </summary>
		private string url;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MovedPermanentlyException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public MovedPermanentlyException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public MovedPermanentlyException(string message, Exception cause): base(message, cause)
		{
		}

		/// <summary>
		/// The new Url where the QuestResponse is moved
		/// </summary>
		public string Url
		{
			get{ return url; }
			set{ url = value; }
		}
	}

	/// <summary>
	/// Valued Object of the MovedTemporarilyException.
	/// </summary>
	public class MovedTemporarilyException:System.Exception
	{
		/// <summary>
		/// Taken from the Location response header of a 307 reply.
		/// </summary>
		private string url;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MovedTemporarilyException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public MovedTemporarilyException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public MovedTemporarilyException(string message, Exception cause): base(message, cause)
		{
		}

		/// <summary>
		/// The new Url where the QuestResponse can be found
		/// </summary>
		public string Url
		{
			get{ return url; }
			set{ url = value; }
		}
	}


	/// <summary>
	/// Valued Object of the NoResultsFoundException.
	/// </summary>
	public class NoResultsFoundException:System.Exception
	{
        /// <summary>
        /// Default constructor
        /// </summary>
        public NoResultsFoundException()
        {
        }

        /// <summary>
        /// Constructor with custom error message
        /// </summary>
        /// <param name="message">Custom error message</param>
        public NoResultsFoundException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with custom error message and causing Exception
        /// </summary>
        /// <param name="message">Custom error message</param>
        /// <param name="cause">The Exception that this Exception encapsulates</param>
        public NoResultsFoundException(string message, Exception cause): base(message, cause)
        {
        }
	}

	/// <summary>
	/// Valued Object of the ReturnCodeException.
	/// </summary>
	public class ReturnCodeException:System.Exception
	{
		/// <summary>
		/// The nonzero result code returned by the server; it stays 0 when set through the
		/// constructors alone.
		/// </summary>
		private int code=0;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ReturnCodeException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public ReturnCodeException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>

		public ReturnCodeException(string message, Exception cause): base(message, cause)
		{
		}

		/// <summary>
		/// The code retrive by Quest
		/// </summary>
		public int Code
		{
			get{ return code; }
			set{ code = value; }
		}

	}
	/// <summary>
	/// Valued Object of the ServiceUnavailableException.
	/// </summary>
	public class ServiceUnavailableException:System.Exception
	{
		/// <summary>
		/// Seconds parsed from a SOAP ServiceUnavailable fault; it stays 0 when raised for an HTTP
		/// 503 status.
		/// </summary>
		private int time=0;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ServiceUnavailableException()
		{
		}

		/// <summary>
		/// Constructor with custom error message
		/// </summary>
		/// <param name="message">Custom error message</param>
		public ServiceUnavailableException(string message): base(message)
		{
		}

		/// <summary>
		/// Constructor with custom error message and causing Exception
		/// </summary>
		/// <param name="message">Custom error message</param>
		/// <param name="cause">The Exception that this Exception encapsulates</param>
		public ServiceUnavailableException(string message, Exception cause): base(message, cause)
		{
		}

		/// <summary>
		/// The time server will be Unavailable
		/// </summary>
		public int Time
		{
			get{ return time; }
			set{ time = value; }
		}
	}

	/// <summary>
	/// Valued Object of a Tequila.
	/// </summary>
	public class Tequila 
	{

        /// <summary>
        /// Filled by QuestResponse.FillList only when the result code is 0.
        /// </summary>
        private int tequilaPort;
        private string tequilaFamily;
        private string tequilaServer;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Tequila()
        {
        }

        /// <summary>
        /// The Port reply by Quest
        /// </summary>
        public int TequilaPort
        {
            // Converted with Convert.ToInt32, so a non-numeric reply fails before this is set.
            get { return tequilaPort; }
            set { tequilaPort = value; }
        }

        /// <summary>
        /// The Family reply by Quest
        /// </summary>
        public string TequilaFamily
        {
            get { return tequilaFamily; }
            set { tequilaFamily = value; }
        }

        /// <summary>
        /// The server reply by Quest
        /// </summary>
        public string TequilaServer
        {
            get { return tequilaServer; }
            set { tequilaServer = value; }
        }
	}
}
