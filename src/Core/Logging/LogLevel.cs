/*
 * Defines the severity levels as shared instances, numbered from Exception (-1) to Spam (9), where
 * a lower number is more severe. Loggers compare the integer Level against their own threshold,
 * and Get maps a number back to its named instance.
 */
using System.Collections.Generic;

namespace Telveren.Core.Logging
{
    public class LogLevel
    {
		public static LogLevel Exception = new LogLevel(-1, "Exception");
		public static LogLevel Fix = new LogLevel(0, "Fix");
        public static LogLevel Alert = new LogLevel(1, "Alert");
        public static LogLevel Critical = new LogLevel(2, "Critical");
        public static LogLevel Error = new LogLevel(3, "Error");
        public static LogLevel Warning = new LogLevel(4, "Warning");
        public static LogLevel Notice = new LogLevel(5, "Notice");
        public static LogLevel Info = new LogLevel(6, "Info");
        public static LogLevel Debug = new LogLevel(7, "Debug");
        public static LogLevel Trace = new LogLevel(8, "Trace");
        public static LogLevel Spam = new LogLevel(9, "Spam");

        public int Level { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Leaves out Exception, Fix and Spam, and builds a new list on every call, so a caller
        /// that changes it affects no one else.
        /// </summary>
        public static List<LogLevel> DefaultLevels
        {
            get
            {
                return new List<LogLevel> { Alert, Critical, Error, Warning, Notice, Info, Debug, Trace };
            }
        }

        public static List<LogLevel> All
        {
            get
            {
                // Lists all eleven levels in ascending numeric order, as a new list on every call.
                return new List<LogLevel> { Exception, Fix, Alert, Critical, Error, Warning, Notice, Info, Debug, Trace, Spam };
            }
        }

        public LogLevel(int level, string name)
        {
            Level = level;
            Name = name;
        }

	    /// <summary>
	    /// Searches All linearly and returns the first level with that number, or null when none
	    /// matches; Get(4) returns Warning and Get(10) returns null.
	    /// </summary>
	    public static LogLevel Get(int level)
	    {
		    LogLevel l = null;
		    foreach (var loglevel in All)
		    {
			    if (loglevel.Level == level)
			    {
				    l = loglevel;
				    break;
			    }
		    }

		    return l;
	    }

        public override string ToString()
        {
            return Name;
        }
    }
}
