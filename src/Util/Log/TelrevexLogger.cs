using System;
using System.IO;
using System.Text;

namespace Telrevex.Util.Log
{
	/// <summary>
	/// Writes every record at or above currentLevel to the console and to the file. After the first
	/// file error, records only go to the console.
	/// </summary>
	public class TelrevexLogger:ILogger
	{
		
		#region Fields

		private Level currentLevel=Level.Info;
		/// <summary>
		/// Static lock shared by every logger instance, so console and file writes from all
		/// instances never interleave.
		/// </summary>
		private static string strLock = "";
		private string file;
		private FileStream fileStream=null;
		private StreamWriter writer=null;
		private bool fileError=false;
		#endregion

		#region Constructors

		public TelrevexLogger(string file)
		{			

			if(file == null)
				throw new NullReferenceException("The log file name is null");

			this.file = file;

			try
			{
				// FileMode.Create truncates an existing log each time a logger is built.
				FileStream fs = new FileStream(file, FileMode.Create);
				fs.Close();
			}
			catch(Exception e)
			{				
				logFileError("The log file could not be opened", e);
			}
			
			openFile();
		}

		/// <summary>
		/// The finalizer can run after the streams were already finalized, and writer is null when
		/// opening failed; any exception is caught.
		/// </summary>
		~TelrevexLogger()
		{			
			try{
				writer.Close();				
				fileStream.Close();
			}catch(Exception e){
				logFileError("Error closing the log file streams", e);
			}
		}
		#endregion

		#region Properties	
		
		public Level CurrentLevel
		{
			set 
			{
				currentLevel = value;
			}

			get
			{
				return this.currentLevel;
			}
		}
	
		#endregion

		#region Public Methods

		/// <summary>
		/// Logs the message
		/// </summary>
		/// <param name="level">The log level of the message</param>
		/// <param name="msg">The message</param>
		public void Log(Level level, string msg)
		{
			if(msg == null)
				throw new NullReferenceException("The message must not be null");
			
			// Relies on Level values ordering from least to most severe.
			if(level >= currentLevel)
			{				
				log(new LogRecord(level, msg));
			}
		}

		/// <summary>
		/// Logs a message
		/// </summary>
		/// <param name="level">The log level of the message</param>
		/// <param name="msg">The message</param>
		/// <param name="innerEx">The inner exception</param>
		public void Log(Level level, string msg, Exception innerEx)
		{
			if(msg == null)
				throw new NullReferenceException("The message must not be null");
			if(innerEx == null)
				throw new NullReferenceException("inner exception must not be null");
			
			if(level >= currentLevel)
			{				
				log(new LogRecord(level, msg, innerEx));
			}
		}
		
		public bool IsLoggeable(Level level)
		{
			return level >= currentLevel;
		}

		/// <summary>
		/// Logs the message
		/// </summary>
		/// <param name="level">The log level of the message</param>
		/// <param name="msg">The message</param>
		/// <param name="callerLevel">The caller level.  This is the number of
		/// levels above this method that the caller of this method is.  That is,
		/// if the caller is this method then this value should be 0, if the caller
		/// is the caller of this method then it should be 1. </param>
		public void Log(Level level, string msg, int callerLevel)
		{
			if(msg == null)
				throw new NullReferenceException("The message must not be null");
			
			if(level >= currentLevel)
			{
				LogRecord rec = new LogRecord(level, msg, callerLevel);
				log(rec);
			}
		}

		/// <summary>
		/// Logs a message
		/// </summary>
		/// <param name="level">The log level of the message</param>
		/// <param name="msg">The message</param>
		/// <param name="innerEx">The inner exception</param>
		/// <param name="callerLevel">The caller level.  This is the number of
		/// levels above this method that the caller of this method is.  That is,
		/// if the caller is this method then this value should be 0, if the caller
		/// is the caller of this method then it should be 1. </param>
		public void Log(Level level, string msg, Exception innerEx, int callerLevel)
		{
			if(msg == null)
				throw new NullReferenceException("The message must not be null");
			if(innerEx == null)
				throw new NullReferenceException("inner exception must not be null");
			if(level >= currentLevel)
			{
				LogRecord rec = new LogRecord(level, msg, innerEx, callerLevel);
				log(rec);
			}
		}
		
		#endregion

		#region Private Methods

		/// <summary>
		/// Returns the string representation of the record.
		/// </summary>
		/// <param name="record">The record</param>
		/// <returns>the string representation of the record.</returns>
		private string toStringRecord(LogRecord record)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(record.RecordLevel.ToString() + "\t" + record.Date + " , " + 
				record.Time + "\r\n");
			sb.Append("\t" + record.Originator + "\r\n");
			sb.Append("\tMessage: " + record.Message + "\r\n");
			if(record.RecordException != null)
			{
				sb.Append("\tException:\r\n");
				sb.Append("\t\tMessage: " + record.RecordException.Message
					+ "\r\n");
				sb.Append("\t\tType: " + record.RecordException.GetType().ToString() + "\r\n");
				// Only a thrown exception has a StackTrace; an unthrown one gives an empty line.
				sb.Append("\t\t" + record.RecordException.StackTrace + "\r\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Actually performs the call to write to the log file.
		/// </summary>
		/// <param name="record">The record being written to the file.</param>
		private void writeToFile(string record)
		{
			if(!fileError)
			{
				try
				{					
					writer.WriteLine(record);
					writer.Flush();
				}
				catch(Exception e)
				{			
					logFileError("There was an error writing to the log file", e);
				}
			}
		}

		/// <summary>
		/// Logs an error when the logfile could not be used.
		/// </summary>
		/// <param name="msg">The message.</param>
		/// <param name="ex">The Exception.</param>
		private void logFileError(string msg, Exception ex)
		{
			LogRecord record = new LogRecord(Level.Severe, msg, ex);
			Console.WriteLine(toStringRecord(record));
			fileError = true;
		}


		/// <summary>
		/// Logs a record.
		/// </summary>
		/// <param name="rec">The record.</param>
		private void log(LogRecord record)
		{			
			string str = toStringRecord(record);
			lock(strLock)
			{
				Console.WriteLine(str);
				writeToFile(str);                
			}

		}

		private void openFile()
		{
			try
			{				
				// FileShare.Read lets the log be viewed while it is being written.
				fileStream = File.Open(file, FileMode.Open, FileAccess.Write, FileShare.Read);				
				writer= new StreamWriter(fileStream);
			}
			catch(Exception e)
			{					
				logFileError("The log file could not be opened", e);				
			}
		}

		#endregion
		
	}
}
