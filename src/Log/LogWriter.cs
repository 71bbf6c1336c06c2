using System;

namespace MelviRix.Log
{
	public enum EventLogEntryType
	{
		Error,
		Warning,
	}
	/// <summary>
	/// writes log lines to standard error
	/// </summary>
	public class LogWriter
	{
		public static readonly LogWriter Instance = new LogWriter();

		/// <summary>
		/// write one line with the time, the type and the message
		/// </summary>
		/// <param name="type"></param>
		/// <param name="message"></param>
		public void WriteToLog(EventLogEntryType type, string message)
		{
			Console.Error.WriteLine(string.Format("{0:yyyy/MM/dd HH:mm:ss} {1} {2}", DateTime.Now, type, message));
		}
	}

}
