namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// Interface that defines methods for executing Windows Service
	/// Commands.
	/// </summary>
	public interface IWindowsServiceCommandExecutor
	{
		/// <summary>
		/// Execute the specified command with the specified arguments
		/// and return the result of the execution.
		/// </summary>
		/// <param name="cmd">The command to execute.</param>
		/// <param name="args">The arguments to supply to the command.</param>
		/// <returns>The resulting status of the command that was executed.</returns>
		int ExecuteCommand(string cmd, string args);
	}
}
