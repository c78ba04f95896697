/*
 * Declares a contract for connecting to a share by name and later disconnecting.
 */
namespace Telrevex.UNC_Authenticator

{
	public interface IUncAuthenticator
	{
		void Connect(string share);

		void Disconnect();
	}
}
