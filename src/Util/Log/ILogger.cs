namespace Telrevex.Util.Log
{
	using System;

	///<summary>Defines a log object.</summary>
	public interface ILogger
	{
		/// <summary>log the message unless the log level is not appropriate.</summary>
		/// <param name="level">The levet to be used</param>
		/// <param name="msg">The message to be logged.</param>
		void Log(Level level, string msg);

		/// <summary>log the message and exception unless the log level is not appropriate.</summary>
		/// <param name="level">The levet to be used</param>
		/// <param name="msg">The message to be logged.</param>
		/// <param name="ex">An Exception</param>
		void Log(Level level, string msg, Exception ex);

		/// <summary>check if the log level is appropriate for the logger</summary>
		/// <param name="level">the level used</param>
		/// <returns><c>true</c> if the logger can log with a the given level; otherwise <c>false</c>.</returns>
		bool IsLoggeable(Level level);
	}
}
