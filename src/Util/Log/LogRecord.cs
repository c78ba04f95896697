/*
 * Holds one log entry: level, message, optional exception, local date and time of creation, and an
 * originator line taken from the current stack trace relative to the TelrevexLogger.Log frame.
 */
using System;
namespace Telrevex.Util.Log
{
	internal class LogRecord
	{

		private Level level;
		private string originator;
		private string time;
		private string date;
		private string msg;
		private Exception ex;
		/// <summary>
		/// It is stored as the given value plus one, so the originator is at least one frame below
		/// the Log frame in the trace.
		/// </summary>
		private int callerLevel = 1;//This value is one because the caller of LogRecord is the Logger


		#region Constructors

		/// <summary>
		/// A negative callerLevel is rejected; date, time and originator are fixed at creation and
		/// never change.
		/// </summary>
		public LogRecord(Level level, string msg, int callerLevel)
		{
			if(callerLevel < 0)
				throw new ArgumentException("The caller " +
					"level must be a positive integer number");

			this.level = level;
			this.msg = msg;
			this.callerLevel = callerLevel + 1;
			setDateAndTime();
			findOriginator();
		}

		public LogRecord(Level level, string msg, Exception ex, int callerLevel): 
			this(level, msg, callerLevel)
		{
			this.ex = ex;
		}

		/// <summary>
		/// callerLevel 0 is stored as 1, which picks the frame just after the first
		/// TelrevexLogger.Log frame, the code that called Log.
		/// </summary>
		public LogRecord(Level level, string msg)
			:this(level, msg, 0)
		{
		}

		public LogRecord(Level level, string msg, Exception ex):this(level, msg)
		{
			this.ex = ex;
		}
		#endregion
	
		#region Properties

		public Level RecordLevel
		{
			get 
			{
				return level;
			}
		}

		public string Originator
		{
			get 
			{
				return originator;
			}
		}

		public string Date
		{
			get
			{
				return date;
			}
		}

		public string Time
		{
			get 
			{
				return time;
			}
		}

		public string Message
		{
			get 
			{
				return msg;
			}
		}

		public Exception RecordException
		{
			get
			{
				return ex;
			}
		}

		public int CallerLevel
		{
			get {return this.callerLevel;}
		}
		
		#endregion

		#region Private methods
		/// <summary>
		/// Finds the first frame containing the TelrevexLogger.Log name and keeps the frame
		/// callerLevel below it, cut after its closing parenthesis. If no such frame exists,
		/// originator stays null.
		/// </summary>
		private void findOriginator()
		{
			string tr = System.Environment.StackTrace;
			
			string[] stackElements = tr.Split('\n');
			if(stackElements != null)
			{
				for(int i = 0; i < stackElements.Length; i++)
				{
					if(stackElements[i].IndexOf("Telrevex.Util.Log.TelrevexLogger.Log") > -1)
					{
						// Falls back to the Log frame itself when the offset runs past the end of
						// the trace.
						string str = (i + callerLevel < stackElements.Length)?
							stackElements[i + callerLevel]: stackElements[i];
						int index = str.IndexOf(")");
						originator = (index >= 0 && index < str.Length)? str.Substring(0, 
							index + 1).Trim() : str.Trim();
						break;
					}
				}
			}
			else
			{
				originator = "Unexpected error finding the originator.\r\n" +
					System.Environment.StackTrace;
			}
		}

		private void setDateAndTime()
		{
			// Both strings come from one DateTime.Now read, so date and time agree even across
			// midnight.
			DateTime now= DateTime.Now;
			date = now.ToString("yyyy-MM-dd");
			time = now.ToString("HH:mm:ss");
		}
		#endregion
	}
}
