/*
 * Fans each log call out to a list of child loggers and passes the original level on, so each
 * child applies its own threshold; this class's own LogMessage writes nothing.
 */
using System.Collections.Generic;

namespace Telveren.Core.Logging
{
	public class ContainerLogger : AbstractLogger
	{
		public List<AbstractLogger> SubLogger { get; set; }

		private readonly object LogSyncObject = new object();

		public ContainerLogger(string name, int level = 9) : base(name, level)
		{
			SubLogger = new List<AbstractLogger>();
		}

		public override void Log(string category, string message, int level)
		{
			// While the global debug switch is off, debug-level entries go only to the debugger
			// output and never reach the children.
			if (level == LogLevel.Debug.Level && !Globals.LOGGING_Debug_Enabled)
			{
				System.Diagnostics.Debug.WriteLine(System.DateTime.Now.ToString() + " " + category + " : " + message);
				return;
			}

			// The lock serializes the fan-out, so children receive entries one call at a time.
			lock (LogSyncObject)
			{
				if (Level >= level)
				{
					var subLoggers = SubLogger;
			
					if (subLoggers != null)
					{
						foreach (var logger in subLoggers)
						{
							logger.Log(category, message, level);
						}
					}
				}
			}
		}

		protected override void LogMessage(string category, string message)
		{
			
		}
	}
}
