namespace WellaRio
{
    using System;
    using System.Globalization;

    public class Bar
    {
        public static readonly Bar Default = new Bar();

        /// <summary>
        /// Month is taken as 30 days; interval tests and the monthly branches divide days by 30.
        /// </summary>
        public static TimeSpan day = TimeSpan.FromDays(1);
        public static TimeSpan week = TimeSpan.FromDays(7);
        public static TimeSpan month = TimeSpan.FromDays(30);

        public static int dayTotalMinutes = (int)day.TotalMinutes;
        public static int weekTotalMinutes = (int)week.TotalMinutes;
        public static int monthTotalMinutes = (int)month.TotalMinutes;
        public DateTime dateTime;

        private decimal h;
        private decimal l;
        private decimal o;
        private decimal c;
        private int volume;

        public Security Security { get; set; }

        public int Interval { get; set; }

        public decimal High
        {
            get { return this.h; }
        }

        public decimal Low
        {
            get { return this.l; }
        }

        public decimal Open
        {
            get { return this.o; }
        }

        public decimal Close
        {
            get { return this.c; }
        }

        public decimal Gain
        {
            get { return this.Close - this.Open; }
        }

        public int Volume
        {
            get { return this.volume; }
        }

        private bool isBackFilled;

        public bool IsBackFilled
        {
            get { return this.isBackFilled; }
            // The setter ignores its value and can only mark the bar as back-filled.
            set { this.isBackFilled = true; }
        }

        /// <summary>
        /// High starts at MinValue and low at MaxValue so the first trade replaces both. An open of
        /// 0 marks a bar that has had no trade yet.
        /// </summary>
        public Bar()
        {
            this.dateTime = DateTime.MinValue;
            this.h = decimal.MinValue;
            this.l = decimal.MaxValue;
            this.Interval = 5;
        }

        /// <summary>
        /// Bars built from stored values are marked back-filled, so MergeBar will not change them.
        /// </summary>
        public Bar(int interval, decimal open, decimal high, decimal low, decimal close, int volume, DateTime dateTime, Security security)
        {
            this.dateTime = DateTime.MinValue;
            this.h = decimal.MinValue;
            this.l = decimal.MaxValue;
            this.Interval = interval;
            this.o = open;
            this.h = high;
            this.l = low;
            this.c = close;
            this.volume = volume;
            this.dateTime = dateTime;
            this.Security = security;
            this.isBackFilled = true;
        }

        public Bar(int barInterval)
        {
            this.dateTime = DateTime.MinValue;
            this.h = decimal.MinValue;
            this.l = decimal.MaxValue;
            this.Interval = barInterval;
        }

        public Bar(int barInterval, DateTime dateTime)
            : this(barInterval)
        {
            this.dateTime = dateTime;
        }

        public Bar(int barInterval, DateTime dateTime, Security security)
            : this(barInterval, dateTime)
        {
            this.Security = security;
        }

        /// <summary>
        /// A bar counts as empty only with no open price and no volume.
        /// </summary>
        public bool IsEmpty()
        {
            return ((this.o == 0) && (this.volume == 0));
        }

        /// <summary>
        /// Returns a boolean. True, if the bar accommodated the
        /// tick. False, if the bar rejected the tick on the basis
        /// that the bar's date time range has been exceeded.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="check"></param>
        /// <returns></returns>
        public bool NewTick(Tick t, bool check)
        {
            // The first tick adopts its security when the bar has no symbol yet. This reads
            // Security.Symbol, so Security must be set before the first tick.
            if (string.IsNullOrEmpty(this.Security.Symbol))
            {
                this.Security = t.Security;
            }
            if (this.Security != t.Security)
            {
                throw new InvalidTickException();
            }

            //
            // Initialize the datetime, if this is the first tick.
            //
            if (this.dateTime == DateTime.MinValue)
            {
                this.dateTime = t.dateTime;
            }
            //
            // Reject the tick, if it belongs to a different day AND the
            // tick doesn't fall in the range of bar's datetime range.
            //
            if (check &&
                this.dateTime.Date != t.dateTime.Date &&
                !this.IsInRange(t))
            {
                return false;
            }

            //
            // Accept only trades. Ignore bids and asks.
            //
            if (!t.isTrade && !t.isIndex)
            {
                return false;
            }

            //
            // Add the volume to the running sum of volumes.
            //
            if (!t.isIndex)
            {
                this.volume += t.size;
            }
            // A zero price updates volume only, leaving OHLC unchanged.
            if (t.trade != 0)
            {
                //
                // Initialize open price, if this is the first tick.
                //
                if (this.o == 0)
                {
                    this.o = t.trade;
                }
                //
                // Check if the trade is either a higher or lower than
                // previously known, and accordingly update high or
                // low price. Since, both open and close can be high or
                // low, do not use if-else construct.
                //
                if (t.trade > this.h)
                {
                    this.h = t.trade;
                }
                if (t.trade < this.l)
                {
                    this.l = t.trade;
                }
                //
                // Always update the close price with the latest trade.
                //
                this.c = t.trade;
            }
            return true;
        }

        /// <summary>
        /// Both ends are inclusive, so a tick exactly at start + interval is still accepted.
        /// </summary>
        private bool IsInRange(Tick t)
        {
            // Trade is eligable to be included in bar only if it falls between bar's
            // start time and end time (bar start time + interval).
            var endTime = this.dateTime + TimeSpan.FromMinutes(this.Interval);
            if (t.dateTime >= this.dateTime && t.dateTime <= endTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The latest accepted start is end minus the child interval. Example: a 60-minute bar at
        /// 10:00 takes 5-minute bars starting 10:00 through 10:55.
        /// </summary>
        private bool IsInRange(Bar b)
        {
            // Candle is eligable to be included in bar only if it falls between bar's
            // start time and end time (bar start time + interval).

            var endTime = this.dateTime + TimeSpan.FromMinutes(this.Interval) -
                TimeSpan.FromMinutes(b.Interval);
            if (b.dateTime >= this.dateTime && b.dateTime <= endTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Merges a smaller bar into this one; it returns false and changes nothing for back-filled
        /// bars. Unlike NewTick, the range check here applies on any day.
        /// </summary>
        public bool MergeBar(Bar b, bool check)
        {
            if (this.isBackFilled)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.Security.Symbol))
            {
                this.Security = b.Security;
            }
            if (b.Security != this.Security)
            {
                throw new InvalidTickException();
            }

            //
            // Initialize the datetime, on first candle.
            //
            if (this.dateTime == DateTime.MinValue)
            {
                this.dateTime = b.dateTime;
            }

            if (check)
            {
                // A child bar wider than this bar cannot fit inside it and is treated as invalid
                // input.
                if (b.Interval > this.Interval)
                {
                    throw new InvalidTickException();
                }
                if (!this.IsInRange(b))
                {
                    return false;
                }
            }
            
            //
            // Add the volume to the running sum of volumes.
            //
            this.volume += b.Volume;
            //
            // Initialize open price, if this is the first tick.
            //
            if (this.o == 0)
            {
                this.o = b.Open;
            }
            //
            // Check if the trade is either a higher or lower than
            // previously known, and accordingly update high or
            // low price. Since, both open and close can be high or
            // low, do not use if-else construct.
            //
            if (b.High > this.h)
            {
                this.h = b.High;
            }
            if (b.Low < this.l)
            {
                this.l = b.Low;
            }
            //
            // Always update the close price with the latest trade.
            //
            this.c = b.Close;
            return true;
        }

        /// <summary>
        /// Expects seven fields: yyMMdd, HHmm, open, high, low, close, volume. A wrong field count
        /// or bad date returns null; bad numbers throw from Parse.
        /// </summary>
        public static Bar FromCSV(int barInterval, string record, Security sec)
        {
            string[] values = record.Split(new[] { ',' });
            if (values.Length != 7)
            {
                return null;
            }

            DateTime dateTime = new DateTime();
            try
            {
                dateTime = DateTime.ParseExact(values[0] + values[1], "yyMMddHHmm", CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return null;
            }
            decimal open = decimal.Parse(values[2], CultureInfo.InvariantCulture);
            decimal high = decimal.Parse(values[3], CultureInfo.InvariantCulture);
            decimal low = decimal.Parse(values[4], CultureInfo.InvariantCulture);
            decimal close = decimal.Parse(values[5], CultureInfo.InvariantCulture);
            int volume = int.Parse(values[6]);
            return new Bar(barInterval, open, high, low, close, volume, dateTime, sec);
        }

        public override string ToString()
        {
            // Writes the same layout FromCSV reads; the comma in the date format splits date and
            // time into two fields.
            return string.Format("{0},{1},{2},{3},{4},{5}", this.dateTime.ToString("yyMMdd,HHmm"),
                this.Open.ToString(CultureInfo.InvariantCulture),
                this.High.ToString(CultureInfo.InvariantCulture),
                this.Low.ToString(CultureInfo.InvariantCulture),
                this.Close.ToString(CultureInfo.InvariantCulture),
                this.Volume);
        }

        /// <summary>
        /// Truncates a time to the start of its bar. Example: 10:37 at interval 15 gives 10:30; at
        /// 120 minutes, 15:20 gives 14:00.
        /// </summary>
        public static DateTime ToBarTime(DateTime dt, int interval)
        {
            var ts = TimeSpan.FromMinutes(interval);
            if (interval < 60)
            {
                return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute - dt.Minute % interval, 0, dt.Kind);
            }

            if (ts < day)
            {
                return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour - dt.Hour % ts.Hours, 0, 0, dt.Kind);
            }

            if (ts < week)
            {
                // Multi-day bars count from the 1st of the month. Example: 3-day bars put the 8th
                // at the 7th.
                return new DateTime(dt.Year, dt.Month, dt.Day - ((dt.Day - 1) % ts.Days), 0, 0, 0, dt.Kind);
            }

            if (ts < month)
            {
                //
                // Get the date of the Monday of the week as the start of the range.
                //
                return DateTimeExtension.GetWeek(dt, DayOfWeek.Monday);
            }

            // assume monthly gain
            return new DateTime(dt.Year, dt.Month - ((dt.Month - 1) % (ts.Days / 30)), 1, 0, 0, 0, dt.Kind);
        }

        /// <summary>
        /// Truncates a duration to the interval unit; at a day or more it drops partial days.
        /// </summary>
        public static TimeSpan ToBarTime(TimeSpan ts, int interval)
        {
            var barTs = TimeSpan.FromMinutes(interval);
            if (interval < 60)
            {
                return TimeSpan.FromMinutes(ts.TotalMinutes - ts.Minutes % interval);
            }

            if (barTs < day)
            {
                return TimeSpan.FromHours((int)ts.TotalHours - ts.Hours % barTs.Hours);
            }

            if (barTs < week)
            {
                return TimeSpan.FromDays((int)ts.TotalDays);
            }

            if (barTs < month)
            {
                return TimeSpan.FromDays((int)ts.TotalDays);
            }

            // assume monthly gain
            return TimeSpan.FromDays((int)ts.TotalDays);
        }

        /// <summary>
        /// Smallest span a bar of this interval covers; weekly uses 5 days and monthly 22 per 30
        /// days, as trading days.
        /// </summary>
        public static TimeSpan GetSmallestTimeSpan(int interval)
        {
            var ts = TimeSpan.FromMinutes(interval);
            if (interval < 60)
            {
                return TimeSpan.FromMinutes(interval);
            }

            if (ts < day)
            {
                return TimeSpan.FromHours(ts.Hours);
            }

            if (ts < week)
            {
                return TimeSpan.FromDays(ts.Days);
            }

            if (ts < month)
            {
                return TimeSpan.FromDays(5);
            }

            // assume monthly gain
            return TimeSpan.FromDays(22 * (ts.Days / 30));
        }

        /// <summary>
        /// Bars are equal when interval and start time match; prices and security are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Bar b = obj as Bar;
            if (b == null)
            {
                return false;
            }

            if (b.Interval == this.Interval && b.dateTime == this.dateTime)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Built from interval and start time, as Equals compares them.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Interval.GetHashCode() ^ this.dateTime.GetHashCode();
        }
    }
}
