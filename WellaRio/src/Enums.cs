/*
 * Defines the option, security, tick, duration and gap-check enums, plus a generic helper that
 * turns an integer into the matching enum member or a given fallback.
 */
using System;

namespace WellaRio
{
    public enum OptionRight
    {
        Put,
        Call
    }

    public enum SecurityType
    {
        Stock,
        Option,
        Future,
        Index,
        FutureOption,
        Cash
    }

    /// <summary>
    /// Values are the numeric tick type codes the TWS control reports, not in declaration order,
    /// e.g. ask_size is 3; unknown is the fallback for any other code.
    /// </summary>
    internal enum TickType
    {
        bid = 1,
        ask = 2,
        last = 4,
        high = 6,
        low = 7,
        close = 9,
        bid_size = 10,
        ask_size = 3,
        last_size = 5,
        volume = 8,
        unknown = ushort.MaxValue
    }

    public enum Duration
    {
        DontChange = -1,
        Day,
        TwoDays,
        Week,
        Month,
        ThreeMonths,
        Year
    }

    public enum CheckGapEnum
    {
        NoCheck = 0,
        DayOnly = 1,
        FullCheck = 2
    }
}

namespace WellaRio
{
    /// <summary>
    /// Maps a number to the member of enum T with that value.
    /// </summary>
    public static class Enum<T> where T : struct
    {
        public static T FromValue(int value, T fallback)
        {
            // For example, FromValue(3, TickType.unknown) returns ask_size, while 11 matches no
            // member and returns the fallback.
            if (Enum.IsDefined(typeof(T), value))
                return (T)Enum.ToObject(typeof(T), value);
            return fallback;
        }
    }
}
