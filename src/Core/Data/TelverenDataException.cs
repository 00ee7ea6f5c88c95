/*
 * Exception for data errors; both constructors just hand the message and any inner exception to
 * Exception.
 */
using System;

namespace Telveren.Core.Data
{
    public class TelverenDataException : Exception
    {
        public TelverenDataException(string message) : base(message)
        {
        }

        public TelverenDataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
