/*
 * Reports the current time as Unix milliseconds.
 */
using System;

namespace SelleNix
{
    public static class TimeUtils
    {
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public static long unixTime => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
