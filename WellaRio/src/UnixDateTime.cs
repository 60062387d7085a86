/*
 * Converts between DateTime and whole seconds since the Unix epoch in UTC, converting local times
 * first.
 */
using System;

namespace WellaRio
{
    public class UnixDateTime
    {
        public static readonly DateTime zeroTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int DateTimeToSeconds(DateTime dateTime)
        {
            // Unspecified times are counted as UTC.
            if (dateTime.Kind == DateTimeKind.Local)
                dateTime = dateTime.ToUniversalTime();

            // The cast truncates, e.g. 1.9 seconds gives 1.
            return (int)(dateTime - zeroTime).TotalSeconds;
        }

        public static DateTime SecondsToDateTime(int seconds)
        {
            return zeroTime.AddSeconds(seconds);
        }
    }
}
