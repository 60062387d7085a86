using System;

namespace WellaRio
{
    /// <summary>
    /// One market data event of a security. A value type, so copies such as BarList's held
    /// size-only tick can be changed without touching Tick.Empty.
    /// </summary>
    public struct Tick
    {
        public static readonly Tick Empty = new Tick { dateTime = DateTime.MinValue };

        public Security Security;
        public DateTime dateTime;
        public decimal trade;
        public int size;
        public bool isTrade;
        public bool isIndex;

        public static Tick NewBid(Security security, DateTime dateTime, decimal price, int size)
        {
            return new Tick { Security = security, dateTime = dateTime, trade = price, size = size };
        }

        public static Tick NewAsk(Security security, DateTime dateTime, decimal price, int size)
        {
            return new Tick { Security = security, dateTime = dateTime, trade = price, size = size };
        }

        public static Tick NewTrade(Security security, DateTime dateTime, decimal price, int size)
        {
            return new Tick
            {
                Security = security,
                dateTime = dateTime,
                trade = price,
                size = size,
                isTrade = true,
                isIndex = security != null && security.SecurityType == SecurityType.Index
            };
        }
    }

    /// <summary>
    /// A tick or bar that does not belong to the bar it was given to.
    /// </summary>
    public class InvalidTickException : Exception
    {
    }
}
