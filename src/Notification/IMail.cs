namespace Telrevex.Notification
{
	using System;
	/// <summary>
	/// Sends emails
	/// </summary>
	public interface IMail
	{
		/// <summary>
		/// Sends en email
		/// </summary>
		/// <param name="to">To header</param>
		/// <param name="from">From header</param>
		/// <param name="cc">Cc header</param>
		/// <param name="bcc">Bcc header</param>
		/// <param name="subject">Subject header</param>
		/// <param name="body">Body of the email</param>
		/// <param name="username">Username to be used in the email's request</param>
		/// <param name="password">Password to be used in the email's request</param>
		/// <param name="smtpServer">SMTP server to be used</param>
		/// <param name="smtpPort">SMTP port of the smtp server</param>
		/// <param name="smtpSSL">true if Secure Socket Layer should be enabled</param>
		void Send(String to, String from, String cc, String bcc, String subject, String body, String username, String password, 
			           String smtpServer, String smtpPort, String smtpSSL);	
	}
}
