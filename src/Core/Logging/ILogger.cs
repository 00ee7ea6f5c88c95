using System;

namespace Telveren.Core.Logging
{
    /// <summary>
    /// Common interface for classes that provides logging facilities.
    /// </summary>
    public interface ILogger
    {
        #region Logger levels interface

        // logger level values
        // http://tools.ietf.org/html/rfc5424
        // each logger level corresponds to multi-level logging

        // Emergency: system is unusable       |-> [EMERG, FATAL]
        // Alert: action must be taken         |-> [EMERG, FATAL, ALERT]
        // Critical: critical conditions       |-> [EMERG, FATAL, ALERT, CRIT]
        // Error: error conditions             |-> [EMERG, FATAL, ALERT, CRIT, ERROR]
        // Warning: warning conditions         |-> [EMERG, FATAL, ALERT, CRIT, ERROR, WARN]
        // Notice: normal but significant      |-> [EMERG, FATAL, ALERT, CRIT, ERROR, WARN, NOTICE]
        // Informational: informational        |-> [EMERG, FATAL, ALERT, CRIT, ERROR, WARN, NOTICE, INFO]
        // Debug: debug-level messages         |-> [EMERG, FATAL, ALERT, CRIT, ERROR, WARN, NOTICE, INFO, DEBUG]
        // Trace: Super intensive debugging    |-> [EMERG, FATAL, ALERT, CRIT, ERROR, WARN, NOTICE, INFO, DEBUG, TRACE]
        // Spam: Dump everything               |-> [EMERG, FATAL, ALERT, CRIT, ERROR, WARN, NOTICE, INFO, DEBUG, TRACE, SPAM]

        void Write(string message);

        void Alert(string message);

        void Emergency(string message);

        void Error(string message);

        void Warn(string message);

        void Notice(string message);

        void Info(string message);

        void Debug(string message);

        void Trace(string message);

        void Spam(string message);
        #endregion

        #region Logger levels interface (with log categories)

        void Write(string category, string message);

        void Alert(string category, string message);

        void Emergency(string category, string message);

        void Error(string category, string message);

        void Warn(string category, string message);

        void Notice(string category, string message);

        void Info(string category, string message);

        void Debug(string category, string message);

        void Trace(string category, string message);

        void Spam(string category, string message);
        #endregion

        #region Logger levels interface (object logging)

        /// <summary>
        /// Log an object instead of a string.
        /// </summary>
        /// <param name="obj">Object</param>
        void Write(object obj);

        void Alert(object obj);

        void Emergency(object obj);

        void Error(object obj);

        void Warn(object obj);

        void Notice(object obj);

        void Info(object obj);

        void Debug(object obj);

        void Trace(object obj);

        void Spam(object obj);
        #endregion

        #region Logger levels interface (object logging with category)

        void Write(string category, object obj);

        void Alert(string category, object obj);

        void Emergency(string category, object obj);

        void Error(string category, object obj);

        void Warn(string category, object obj);

        void Notice(string category, object obj);

        void Info(string category, object obj);

        void Debug(string category, object obj);

        void Trace(string category, object obj);

        void Spam(string category, object obj);
        #endregion

        #region Methods for logging C# exceptions

        void LogException(Exception ex);

        void LogException(string category, Exception ex);
        #endregion

        #region Logger-specific interface
        /// <summary>
        /// The logger level.
        /// </summary>
        int Level { get; set; }

        /// <summary>
        /// The name of the logger.
        /// </summary>
        string Name { get; set; }
        #endregion
    }
}
