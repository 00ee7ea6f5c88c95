/*
 * Writes log messages to the debugger output through System.Diagnostics.Debug, either bare or
 * prefixed with the local time and the logger's name, and takes a per-instance lock around each
 * write. The static constructor builds one shared default instance, which is also named "Console".
 */
using System;
namespace Telveren.Core.Logging
{
	public class DebugOutputLogger : AbstractLogger
	{
		public static DebugOutputLogger DefaultInstance;

		static DebugOutputLogger()
		{
			DefaultInstance = new DebugOutputLogger();
			DefaultInstance.Name = "Console";
		}

		public enum DisplayFormat
		{
			MESSAGE,
			DATE_NAME_MESSAGE
		}

		public DisplayFormat Format = DisplayFormat.DATE_NAME_MESSAGE;

		private readonly object DebugLogMessageSyncObject = new object();

		public DebugOutputLogger()
		{
			
		}

		public DebugOutputLogger(string name, int level) : base(name, level)
		{
			
		}

		protected override void LogMessage(string category, string message)
		{
            lock (DebugLogMessageSyncObject)
            {
                switch (Format)
                {
                    case DisplayFormat.DATE_NAME_MESSAGE:
                        System.Diagnostics.Debug.WriteLine(System.DateTime.Now + " [" + Name + "] " + message);
                        break;
                    case DisplayFormat.MESSAGE:
                        System.Diagnostics.Debug.WriteLine(message);
                        break;
                    // A Format value outside the enum falls back to the dated layout, so every
                    // call writes a line.
                    default:
                        System.Diagnostics.Debug.WriteLine(System.DateTime.Now + " [" + Name + "] " + message);
                        break;
                }
            }
		}
	}
}
