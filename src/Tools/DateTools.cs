/*
 * Milliseconds since the Unix epoch in UTC, truncated to a whole number.
 */
using System;

namespace Telveren.Tools
{
    public static class DateTools
    {
        public static long UnixTimestampMillis
        {
            get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }
        }
    }
}
