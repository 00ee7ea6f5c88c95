/*
 * Logger base class in which every Write, Alert, ..., Spam overload funnels into the virtual Log
 * with a fixed numeric level from 0 to 9. Lower numbers are more severe. Log drops messages above
 * the configured threshold and hands the rest, under a lock, to the subclass's LogMessage. Nearly
 * every wrapper swallows its own failures and prints a numbered "Logger Failure" line with a
 * timestamp to the console instead. Exceptions are flattened into text together with their inner
 * chain and logged at level -1.
 */
using System;
using System.Diagnostics;

namespace Telveren.Core.Logging
{
    public abstract class AbstractLogger : ILogger
    {
        // **********************************************************
        // ******************** Attribute 
        private int m_iLevel;
        private string m_strName;

        /// <summary>
        /// Serialises the threshold check and the LogMessage call, so Log never runs a subclass's
        /// LogMessage concurrently; the Level setter does not take this lock.
        /// </summary>
        private readonly object LogSyncObject = new object();
        // **********************************************************
        // ******************** Konstanten und Enums
        public static readonly string[] STR_LEVEL = new string[]{
            "-", "ALERT", "EMERGENCY", "ERROR", "WARNING", "NOTICE", "INFO", "DEBUG", "TRACE", "SPAM"
        };
        
        // **********************************************************
        // ******************** Konstruktoren
        protected AbstractLogger()
        {
            // The default threshold comes from LogLevel.Notice, and the name is "default".
            m_iLevel = LogLevel.Notice.Level;
            m_strName = "default";
        }
        protected AbstractLogger(string name, int level)
        {
            // The level is stored without a range check; Log still compares it numerically, and
            // LevelStr falls back to "Level n".
            m_iLevel = level;
            m_strName = name;
        }

        // **********************************************************
        // ******************** statische Methoden
        public static string GetLevelName(int level)
        {
            // 3 gives "ERROR"; -1 or 12, outside 0 to 9, gives "Level -1" or "Level 12".
            if (level >= 0 && level < STR_LEVEL.Length)
            {
                return (STR_LEVEL[level]);
            }

            return ("Level " + level);
        }

        // **********************************************************
        // ******************** Properties
        /// <summary>
        /// holt oder setzt den LogLevel.
        /// </summary>
        public int Level
        {
            get
            {
                return (m_iLevel);
            }
            set
            {
                // The change is logged at Info (6) before the new value is assigned, so the old
                // threshold filters it. Raising from 5 to 7 logs nothing because 5 >= 6 fails. An
                // index outside STR_LEVEL throws, and the catch logs the raw numbers instead.
                if (value != m_iLevel)
                {
                    try
                    {
                        this.Info("LogLevel changed from " + STR_LEVEL[m_iLevel]
                            + " to " + STR_LEVEL[value]);
                    }
                    catch
                    {
                        this.Info("LogLevel changed from " + m_iLevel
                            + " to " + value);
                    }
                }
                m_iLevel = value;
            }
        }
        /// <summary>
        /// holt den LogLevel 
        /// </summary>
        public string LevelStr
        {
            get
            {
                string tmpLevel = "";

                // Same fallback as GetLevelName, reached through the index exception instead of a
                // range check.
                try
                {
                    tmpLevel = STR_LEVEL[m_iLevel];
                }
                catch
                {
                    tmpLevel = "Level " + m_iLevel;
                }

                return (tmpLevel);
            }
        }
        /// <summary>
        /// holt oder setzt den Namen
        /// </summary>
        public string Name
        {
            get
            {
                return (m_strName);
            }
            set
            {
                m_strName = value;
            }
        }

        // **********************************************************
        // ******************** Funktionen
        public void Write(string message)
        {
            // Level 0 passes any threshold of 0 or more, so Write is filtered only by a negative
            // threshold.
            try
            { this.Log(null, message, 0); }
            catch
            { System.Console.WriteLine("Logger Failure 1: " + System.DateTime.Now.ToString()); }
        }

        public void Alert(string message)
        {
            try
            { this.Log(null, message, 1); }
            catch
            { System.Console.WriteLine("Logger Failure 2: " + System.DateTime.Now.ToString()); }
        }

        public void Emergency(string message)
        {
            try
            { this.Log(null, message, 2); }
            catch
            { System.Console.WriteLine("Logger Failure 3: " + System.DateTime.Now.ToString()); }
        }

        public void Error(string message)
        {
            try
            { this.Log(null, message, 3); }
            catch
            { System.Console.WriteLine("Logger Failure 4: " + System.DateTime.Now.ToString()); }
        }

        public void Warn(string message)
        {
            // Unlike the other wrappers this one has no try/catch, so an exception from Log or
            // LogMessage reaches the caller.
            this.Log(null, message, 4);
        }
        
        public void Notice(string message)
        {
            try
            { this.Log(null, message, 5); }
            catch
            { System.Console.WriteLine("Logger Failure 5: " + System.DateTime.Now.ToString()); }
        }

        public void Info(string message)
        {
            try
            { this.Log(null, message, 6); }
            catch
            { System.Console.WriteLine("Logger Failure 6: " + System.DateTime.Now.ToString()); }
        }

        public void Debug(string message)
        {
            try
            { this.Log(null, message, 7); }
            catch 
            { System.Console.WriteLine("Logger Failure 7: " + System.DateTime.Now.ToString()); }
        }

        public void Trace(string message)
        {
            try
            { this.Log(null, message, 8); }
            catch
            { System.Console.WriteLine("Logger Failure 8: " + System.DateTime.Now.ToString()); }
        }
        public void Spam(string message)
        {
            try { this.Log(null, message, 9); }
            catch
            { System.Console.WriteLine("Logger Failure 9: " + System.DateTime.Now.ToString()); }
        }

        public void Write(string category, string message)
        {
            try { this.Log(category, message, 0); }
            catch
            { System.Console.WriteLine("Logger Failure 10: " + System.DateTime.Now.ToString()); }
        }

        public void Alert(string category, string message)
        {
            try { this.Log(category, message, 1); }
            catch
            { System.Console.WriteLine("Logger Failure 11: " + System.DateTime.Now.ToString()); }
        }
        public void Emergency(string category, string message)
        {
            try { this.Log(category, message, 2); }
            catch
            { System.Console.WriteLine("Logger Failure 12: " + System.DateTime.Now.ToString()); }
        }
        public void Error(string category, string message)
        {
            try { this.Log(category, message, 3); }
            catch
            { System.Console.WriteLine("Logger Failure 13: " + System.DateTime.Now.ToString()); }
        }

        public void Warn(string category, string message)
        {
            try { this.Log(category, message, 4); }
            catch
            { System.Console.WriteLine("Logger Failure 14: " + System.DateTime.Now.ToString()); }
        }

        public void Notice(string category, string message)
        {
            try { this.Log(category, message, 5); }
            catch
            { System.Console.WriteLine("Logger Failure 15: " + System.DateTime.Now.ToString()); }
        }

        public void Info(string category, string message)
        {
            try { this.Log(category, message, 6); }
            catch
            { System.Console.WriteLine("Logger Failure 16: " + System.DateTime.Now.ToString()); }
        }
        public void Debug(string category, string message)
        {
            try { this.Log(category, message, 7); }
            catch
            { System.Console.WriteLine("Logger Failure 17: " + System.DateTime.Now.ToString()); }
        }
        public void Trace(string category, string message)
        {
            try { this.Log(category, message, 8); }
            catch
            { System.Console.WriteLine("Logger Failure 18: " + System.DateTime.Now.ToString()); }
        }
        public void Spam(string category, string message)
        {
            try { this.Log(category, message, 9); }
            catch
            { System.Console.WriteLine("Logger Failure 19: " + System.DateTime.Now.ToString()); }
        }

        public void Write(Object obj)
        {
            // A null object is logged as #NULL#, so it is not lost.
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 0); }
            catch
            { System.Console.WriteLine("Logger Failure 20: " + System.DateTime.Now.ToString()); }
        }

        public void Alert(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 1); }
            catch
            { System.Console.WriteLine("Logger Failure 21: " + System.DateTime.Now.ToString()); }
        }

        public void Emergency(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 2); }
            catch
            { System.Console.WriteLine("Logger Failure 22: " + System.DateTime.Now.ToString()); }
        }
        public void Error(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 3); }
            catch
            { System.Console.WriteLine("Logger Failure 23: " + System.DateTime.Now.ToString()); }
        }

        public void Warn(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 4); }
            catch
            { System.Console.WriteLine("Logger Failure 24: " + System.DateTime.Now.ToString()); }
        }

        public void Notice(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 5); }
            catch
            { System.Console.WriteLine("Logger Failure 25: " + System.DateTime.Now.ToString()); }
        }
        public void Info(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 6); }
            catch
            { System.Console.WriteLine("Logger Failure 26: " + System.DateTime.Now.ToString()); }
        }

        public void Debug(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 7); }
            catch
            { System.Console.WriteLine("Logger Failure 27: " + System.DateTime.Now.ToString()); }
        }

        public void Trace(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 8); }
            catch
            { System.Console.WriteLine("Logger Failure 28: " + System.DateTime.Now.ToString()); }
        }

        public void Spam(Object obj)
        {
            try { this.Log(null, (obj == null) ? "#NULL#" : obj.ToString(), 9); }
            catch
            { System.Console.WriteLine("Logger Failure 29: " + System.DateTime.Now.ToString()); }
        }

        public void Write(string category, Object obj)
        {
            // These category overloads call obj.ToString() directly, with no #NULL# substitution,
            // so obj must be non-null. A null ends in the catch and only the console failure line
            // appears.
            try { this.Log(category, obj.ToString(), 0); }
            catch
            { System.Console.WriteLine("Logger Failure 30: " + System.DateTime.Now.ToString()); }
        }

        public void Alert(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 1); }
            catch
            { System.Console.WriteLine("Logger Failure 31: " + System.DateTime.Now.ToString()); }
        }
        public void Emergency(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 2); }
            catch
            { System.Console.WriteLine("Logger Failure 32: " + System.DateTime.Now.ToString()); }
        }
        public void Error(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 3); }
            catch
            { System.Console.WriteLine("Logger Failure 33: " + System.DateTime.Now.ToString()); }
        }

        public void Warn(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 4); }
            catch
            { System.Console.WriteLine("Logger Failure 34: " + System.DateTime.Now.ToString()); }
        }

        public void Notice(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 5); }
            catch
            { System.Console.WriteLine("Logger Failure 35: " + System.DateTime.Now.ToString()); }
        }
        public void Info(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 6); }
            catch
            { System.Console.WriteLine("Logger Failure 36: " + System.DateTime.Now.ToString()); }
        }

        public void Debug(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 7); }
            catch
            { System.Console.WriteLine("Logger Failure 37: " + System.DateTime.Now.ToString()); }
        }

        public void Trace(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 8); }
            catch
            { System.Console.WriteLine("Logger Failure 38: " + System.DateTime.Now.ToString()); }
        }

        public void Spam(string category, Object obj)
        {
            try { this.Log(category, obj.ToString(), 9); }
            catch
            { System.Console.WriteLine("Logger Failure 39: " + System.DateTime.Now.ToString()); }
        }

        public void LogException(string category, Exception ex)
        {
            try
            {
                // Builds the text as "Exception Info:", then "Type: Message", then a "Caused by
                // Type: Message" line for each inner exception followed by its stack. The outer
                // stack comes last, after "StackTrace: Occurred". TrimStart with an empty array
                // strips leading whitespace.
                string errorDescription = "Exception Info:\r\n";
                string stackTrace = "";
                Exception innerEx = ex.InnerException;
                if (ex.StackTrace != null)
                {
                    stackTrace = "Occurred " +
                        ex.StackTrace.TrimStart(new char[0]);
                }
                errorDescription +=
                    ex.GetType().Name + ": " +
                    ex.Message + "\r\n";
                while (innerEx != null)
                {
                    errorDescription +=
                        "Caused by " + innerEx.GetType().Name + ": ";
                    errorDescription +=
                        innerEx.Message + "\r\n";
                    if (innerEx.StackTrace != null)
                    {
                        errorDescription += "\n" +
                            innerEx.StackTrace.TrimStart(new char[0]);
                    }

                    innerEx = innerEx.InnerException;
                }

                // Level -1 passes any threshold of -1 or more and never matches the Debug level,
                // so exceptions are not diverted to debug output.
                this.Log(category, errorDescription +
                    "StackTrace: " + stackTrace, -1);

            }
            catch
            { System.Console.WriteLine("Logger Failure 40: " + System.DateTime.Now.ToString()); }
        }

        /// <summary>
        /// Same text as the category overload, but logged with a null category; a null ex ends in
        /// the catch as failure 41.
        /// </summary>
        public void LogException(Exception ex)
        {
            try
            {
                string errorDescription = "Exception Info:\r\n";
                string stackTrace = "";
                Exception innerEx = ex.InnerException;
                if (ex.StackTrace != null)
                {
                    stackTrace = "Occurred " +
                        ex.StackTrace.TrimStart(new char[0]);
                }
                errorDescription +=
                    ex.GetType().Name + ": " +
                    ex.Message + "\r\n";
                while (innerEx != null)
                {
                    errorDescription +=
                        "Caused by " + innerEx.GetType().Name + ": ";
                    errorDescription +=
                        innerEx.Message + "\r\n";
                    if (innerEx.StackTrace != null)
                    {
                        errorDescription += "\n" +
                            innerEx.StackTrace.TrimStart(new char[0]);
                    }

                    innerEx = innerEx.InnerException;
                }

                this.Log(null, errorDescription +
                    "StackTrace: " + stackTrace, -1);

            }
            catch
            { System.Console.WriteLine("Logger Failure 41: " + System.DateTime.Now.ToString()); }
        }

        public virtual void Log(string category, string message, int level)
        {
            // With debug logging globally off, debug-level messages go to the attached debugger's
            // output with a timestamp and return early, bypassing the threshold, the lock and
            // LogMessage.
            if (level == LogLevel.Debug.Level && !Globals.LOGGING_Debug_Enabled)
            {
                System.Diagnostics.Debug.WriteLine(DateTime.Now.ToString() + " " + category + " : " + message);
                return;
            }
            lock (LogSyncObject)
            {
                // A message passes when the threshold is at least its level: with threshold 5,
                // Error (3) is written and Info (6) is dropped.
                if (m_iLevel >= level)
                {
                    if (message == string.Empty)
                    {
                        this.LogMessage(category, "");
                    }
                    else
                    {
                       this.LogMessage(category, message);
                    }
                }
            }
        }

        public LogLevel GetLogLevel()
        {
            // Turns the stored number into a LogLevel through LogLevel.Get.
            return LogLevel.Get(Level);
        }

        /// <summary>
        /// Subclasses write the message here. It is called while LogSyncObject is held, and
        /// category may be null.
        /// </summary>
        protected abstract void LogMessage(string category, string message);
    }
}
