/*
 * Thrown by SqliteDatabase when the file will not open or a statement fails, with the original
 * error kept as inner exception.
 */
using System;

namespace Telveren.Core.Data
{
    public class TelverenDatabaseException : Exception
    {
        public TelverenDatabaseException(string message) : base(message)
        {
        }

        public TelverenDatabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
