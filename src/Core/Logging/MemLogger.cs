/*
 * Keeps every message it is given in memory, keyed by a running counter that starts at 1 and is
 * incremented under a lock so that keys stay unique; the category is dropped.
 */
using System.Collections.Generic;

namespace Telveren.Core.Logging
{
	public class MemLogger : AbstractLogger
	{
		public Dictionary<int, string> Logs { get; set; }

		private int counter = 0;

		private readonly object MemLogMessageSyncObject = new object();

		public MemLogger(string name, int level) : base(name, level)
		{
			Logs = new Dictionary<int, string>();
		}

		protected override void LogMessage(string category, string message)
		{
			lock (MemLogMessageSyncObject)
			{
				counter++;
				Logs.Add(counter, message);
			}
		}
	}
}
