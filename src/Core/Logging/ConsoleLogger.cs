/*
 * Writes log messages to standard output, either bare or prefixed with the local time and the
 * logger's name in brackets, and builds one shared default instance named "Console" in the static
 * constructor.
 */
using System;

namespace Telveren.Core.Logging
{
	public class ConsoleLogger : AbstractLogger
	{
		public static ConsoleLogger DefaultInstance;

		static ConsoleLogger()
		{
			DefaultInstance = new ConsoleLogger();
			DefaultInstance.Name = "Console";
		}

		public enum DisplayFormat
		{
			MESSAGE,
			DATE_NAME_MESSAGE
		}

		public DisplayFormat Format = DisplayFormat.DATE_NAME_MESSAGE;

		public ConsoleLogger()
		{
			
		}

		public ConsoleLogger(string name, int level) : base(name, level)
		{
			
		}

		protected override void LogMessage(string category, string message)
		{
			// A Format value outside these two cases writes nothing.
			switch (Format)
			{
				case DisplayFormat.DATE_NAME_MESSAGE:
					Console.WriteLine(DateTime.Now + " [" + Name + "] " + message);
					break;
				case DisplayFormat.MESSAGE:
					Console.WriteLine(message);
					break;
			}
			
		}
	}
}
