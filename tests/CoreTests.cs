/*
 * Tests bar building, bar-time truncation, price and time axes, and the parsing of session hours.
 * The BarList tests feed trades, quotes and smaller bars into 5 or 15 minute lists of one stock.
 * They check the filled session, the open, high, low, close and volume, what is dropped, and the
 * CSV form. The axis tests map bar indexes, dates and prices to pixels and back on linear,
 * logarithmic and indicator scales, and the Security tests read trading and liquid hours strings.
 * The tests share only static readonly values, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WellaRio;
using WellaRio.AxisProvider;
using Xunit;

namespace Tests
{
    public class BarListTests
    {
        /// <summary>
        /// Every list here is built for this security, so a trade of any other symbol is dropped or
        /// refused.
        /// </summary>
        static readonly Security Stock = Security.CreateStock("ABC", "SMART");
        /// <summary>
        /// Day is a Wednesday, and every trade below falls on it.
        /// </summary>
        static readonly DateTime Day = new DateTime(2010, 3, 10);

        /// <summary>
        /// A price of 0 makes a size-only tick, which a later trade in the same bar absorbs.
        /// </summary>
        static Tick Trade(int hour, int minute, decimal price, int size)
        {
            return Tick.NewTrade(Stock, Day.AddHours(hour).AddMinutes(minute), price, size);
        }

        [Fact]
        public void TicksBuildBarsAndFillTheSession()
        {
            // Five minute bars; true keeps only the regular 9:30 to 16:00 session, as the dropped
            // 9:25 trade in the next test shows.
            var list = new BarList(5, Stock, true, null);
            // 10:01, 10:03 and 10:04 fall in the 10:00 bar and 10:06 in the 10:05 one, so the
            // 10:00 bar opens at 100, peaks at 101.5, closes at its 99 low and holds 10 + 5 + 1 =
            // 16 shares.
            list.Add(Trade(10, 1, 100m, 10));
            list.Add(Trade(10, 3, 101.5m, 5));
            list.Add(Trade(10, 4, 99m, 1));
            list.Add(Trade(10, 6, 98m, 2));

            // 09:30 to 16:00 in 5 minute bars
            Assert.Equal(78, list.Count);
            Bar bar = list.Get(Day.AddHours(10));
            Assert.Equal(new[] { 100m, 101.5m, 99m, 99m }, new[] { bar.Open, bar.High, bar.Low, bar.Close });
            Assert.Equal(16, bar.Volume);
            Assert.Equal(98m, list.Get(Day.AddHours(10).AddMinutes(5)).Close);
            // The 10:05 bar is index 7, counting 9:30 as 0, so the count is 8: it runs up to the
            // last bar with data and includes the empty 9:30 to 9:55 bars, not just the filled
            // ones.
            Assert.Equal(list.IndexOf(Day.AddHours(10).AddMinutes(5)) + 1, list.GetNotEmptyCount());
        }

        [Fact]
        public void TicksOutsideTheSessionAndQuotesAreDropped()
        {
            var list = new BarList(5, Stock, true, null);
            // 9:25 is before the session and 16:00 is its end, which counts as outside. A bid and
            // another symbol's trade are dropped as well, so no bar is made and even the session
            // fill never happens.
            list.Add(Trade(9, 25, 100m, 10));
            list.Add(Trade(16, 0, 100m, 10));
            list.Add(Tick.NewBid(Stock, Day.AddHours(10), 100m, 10));
            list.Add(Tick.NewTrade(Security.CreateStock("XYZ", "SMART"), Day.AddHours(10), 100m, 10));
            Assert.Equal(0, list.Count);

            // With false, the 9:25 pre-market trade makes a bar.
            var extended = new BarList(5, Stock, false, null);
            extended.Add(Trade(9, 25, 100m, 10));
            Assert.Equal(100m, extended.Get(Day.AddHours(9).AddMinutes(25)).Close);
        }

        [Fact]
        public void SizeOnlyTicksJoinTheNextTradeOfTheirBar()
        {
            var list = new BarList(5, Stock, true, null);
            // The sizes 3 and 4 wait for the 10:02 trade and join it: 3 + 4 + 1 = 8.
            list.Add(Trade(10, 0, 0m, 3));
            list.Add(Trade(10, 1, 0m, 4));
            list.Add(Trade(10, 2, 100m, 1));
            // a size tick of a later bar replaces the pending one of an earlier bar
            list.Add(Trade(10, 5, 0m, 50));
            // The 50 shares at 10:05 are lost, which leaves that bar empty; the 6 at 10:10 join
            // the trades at 10:11 and 10:12 for 6 + 2 + 2 = 10.
            list.Add(Trade(10, 10, 0m, 6));
            list.Add(Trade(10, 11, 101m, 2));
            list.Add(Trade(10, 12, 102m, 2));

            Assert.Equal(8, list.Get(Day.AddHours(10)).Volume);
            Assert.True(list.Get(Day.AddHours(10).AddMinutes(5)).IsEmpty());
            Assert.Equal(10, list.Get(Day.AddHours(10).AddMinutes(10)).Volume);
            Assert.Equal(DateTime.MinValue, Tick.Empty.dateTime);
            Assert.Equal(0, Tick.Empty.size);
        }

        [Fact]
        public void SmallerBarsMergeIntoTheirInterval()
        {
            // Three 5 minute bars from 10:00 merge into one 15 minute bar: first open 10, highest
            // high 14, lowest low 8, last close 9 and volume 100 + 50 + 25 = 175.
            var list = new BarList(15, Stock, true, null);
            list.Add(new Bar(5, 10m, 12m, 9m, 11m, 100, Day.AddHours(10), Stock));
            list.Add(new Bar(5, 11m, 14m, 10m, 13m, 50, Day.AddHours(10).AddMinutes(5), Stock));
            list.Add(new Bar(5, 13m, 13m, 8m, 9m, 25, Day.AddHours(10).AddMinutes(10), Stock));
            // A 30 minute bar is longer than the interval and is not merged, so the 11:00 bar
            // exists only as session fill and stays empty.
            list.Add(new Bar(30, 1m, 1m, 1m, 1m, 1, Day.AddHours(11), Stock));

            Bar bar = list.Get(Day.AddHours(10));
            Assert.Equal(new[] { 10m, 14m, 8m, 9m }, new[] { bar.Open, bar.High, bar.Low, bar.Close });
            Assert.Equal(175, bar.Volume);
            Assert.True(list.Get(Day.AddHours(11)).IsEmpty());
        }

        [Fact]
        public void BarRejectsATickOfAnotherSecurity()
        {
            var bar = new Bar(5, Day.AddHours(10), Stock);
            // Another symbol's tick throws, while a tick on the next day only returns false, since
            // it lies outside this bar.
            Assert.Throws<InvalidTickException>(() => bar.NewTick(Tick.NewTrade(Security.CreateStock("XYZ", "SMART"), Day.AddHours(10), 1m, 1), true));
            Assert.False(bar.NewTick(Tick.NewTrade(Stock, Day.AddDays(1).AddHours(10), 1m, 1), true));
        }

        [Fact]
        public void CsvRoundTrip()
        {
            var bar = new Bar(5, 10.5m, 12m, 9.25m, 11m, 100, Day.AddHours(10), Stock);
            Bar read = Bar.FromCSV(5, bar.ToString(), Stock);
            // The CSV form is yyMMdd, HHmm, open, high, low, close and volume.
            Assert.Equal("100310,1000,10.5,12,9.25,11,100", bar.ToString());
            Assert.Equal(bar.dateTime, read.dateTime);
            Assert.Equal(bar.Low, read.Low);
            // The read bar is found in a set holding the original, so the two compare equal and
            // have matching hash codes.
            Assert.Contains(read, new HashSet<Bar> { bar });
            // A line with five fields instead of seven gives null rather than throwing.
            Assert.Null(Bar.FromCSV(5, "100310,1000,1,2,3", Stock));
        }
    }

    public class BarTimeTests
    {
        /// <summary>
        /// Intervals are in minutes. Below a day, the time drops to a multiple of the interval
        /// counted from midnight, so 15:20 at 120 gives 14:00. A day gives midnight, a week gives
        /// the Monday before, even from a Sunday, and 30 days give the first of the month.
        /// </summary>
        [Theory]
        [InlineData(1, "2010-03-10 10:37", "2010-03-10 10:37")]
        [InlineData(15, "2010-03-10 10:37", "2010-03-10 10:30")]
        [InlineData(120, "2010-03-10 15:20", "2010-03-10 14:00")]
        [InlineData(60, "2010-03-10 15:20", "2010-03-10 15:00")]
        [InlineData(1440, "2010-03-10 15:20", "2010-03-10 00:00")]
        [InlineData(3 * 1440, "2010-03-08 15:20", "2010-03-07 00:00")]
        [InlineData(7 * 1440, "2010-03-10 15:20", "2010-03-08 00:00")]
        [InlineData(7 * 1440, "2010-03-14 15:20", "2010-03-08 00:00")]
        [InlineData(30 * 1440, "2010-03-15 15:20", "2010-03-01 00:00")]
        public void ToBarTimeTruncatesToTheInterval(int interval, string time, string expected)
        {
            Assert.Equal(DateTime.Parse(expected), Bar.ToBarTime(DateTime.Parse(time), interval));
        }

        [Fact]
        public void GetWeekGivesTheFirstDayOfTheWeek()
        {
            // A Saturday with weeks starting on Sunday gives the Sunday before, with its 9:00
            // dropped; a date already on the start day is its own week.
            Assert.Equal(new DateTime(2010, 3, 7), new DateTime(2010, 3, 13, 9, 0, 0).GetWeek(DayOfWeek.Sunday));
            Assert.Equal(new DateTime(2010, 3, 8), new DateTime(2010, 3, 8).GetWeek(DayOfWeek.Monday));
        }
    }

    public class AxisTests
    {
        /// <summary>
        /// There is one bar per calendar day, weekends included, so index i is the first day plus i
        /// days.
        /// </summary>
        internal static BarList DailyBars(int count)
        {
            var stock = Security.CreateStock("ABC", "SMART");
            var list = new BarList(1440, stock, true, null);
            for (int i = 0; i < count; i++)
                list.Add(new Bar(1440, 10m, 11m, 9m, 10m, 1, new DateTime(2010, 1, 1).AddDays(i), stock));
            return list;
        }

        [Fact]
        public void LinearAxisMapsBothWays()
        {
            BarList list = DailyBars(200);
            // The view starts at index 10 and covers 99 bars in a 500 by 200 panel at (50, 20),
            // with prices from 100 to 200.
            var axis = new Axis(new DateTime(2010, 1, 11), 100m, 99, 100m, new Rectangle(50, 20, 500, 200), list, AxisTypeEnum.DecimalLinear, false);

            Assert.Equal(10, axis.xNormalized);
            Assert.Equal(5m, axis.xScale);
            // Index 12 is two bars right of the first shown one and lands at x 65; pixels 65 and
            // 66 both read back as that bar.
            Assert.Equal(65, axis.GetX(12, false));
            Assert.Equal(65, axis.GetX(new DateTime(2010, 1, 13), false));
            Assert.Equal(12, axis.GetXValueNormalized(65));
            Assert.Equal(new DateTime(2010, 1, 13), axis.GetXValue(66, false));
            // With true, an index before the view is held at the left edge, 50, and a pixel left
            // of the panel reads as the first shown bar, index 10.
            Assert.Equal(50, axis.GetX(3, true));
            Assert.Equal(10, axis.GetXValueNormalized(0));

            // 150 is halfway between 100 and 200, so it sits 100 pixels below the top at 20. With
            // true, 50 is held at the bottom, 220, and a pixel above the panel reads as the top
            // value, 200.
            Assert.Equal(120, axis.GetY(150m, false));
            Assert.Equal(150m, axis.GetYValue(120));
            Assert.Equal(220, axis.GetY(50m, true));
            Assert.Equal(200m, axis.GetYValue(0));
            // A pixel turned into a chart point and back lands on the same pixel.
            ChartPoint p = axis.Get(new Point(65, 120));
            Assert.Equal(new Point(65, 120), axis.Get(p, false));
        }

        [Fact]
        public void LogarithmicAxisMapsBothWays()
        {
            // Prices from 10 to 100 sit on a log scale over 200 pixels: 100 is at the top, 10 at
            // the bottom, and their geometric mean, sqrt(1000) ≈ 31.62, exactly in the middle.
            var axis = new Axis(new DateTime(2010, 1, 1), 10m, 10, 90m, new Rectangle(0, 0, 100, 200), DailyBars(20), AxisTypeEnum.DecimalLogaritmic, false);
            Assert.Equal(0, axis.GetY(100m, false));
            Assert.Equal(100, axis.GetY((decimal)Math.Sqrt(1000), false));
            Assert.Equal(200, axis.GetY(10m, false));
            Assert.Equal(31.62m, Math.Round(axis.GetYValue(100), 2));
        }

        [Fact]
        public void APointerPastAViewBeyondTheLastBarGivesTheLastBar()
        {
            // The view starts at index 15 and spans 10 bars, past the last bar at index 19. A
            // pointer at 200, beyond the 110 pixel width, reads as that last bar.
            var axis = new Axis(new DateTime(2010, 1, 16), 0m, 10, 20m, new Rectangle(0, 0, 110, 200), DailyBars(20), AxisTypeEnum.DecimalLinear, false);
            Assert.Equal(19, axis.GetXValueNormalized(200));
            Assert.Equal(new DateTime(2010, 1, 20), axis.GetXValue(200, true));
            // a panel under two font heights still gets a step
            Assert.Equal(20m, ValuesRange.GetRoundedStep(10m, 20, SystemFonts.DefaultFont));
        }

        [Fact]
        public void IndicatorAxisIsLinear()
        {
            // Indicator axes scale like linear ones: 50 in a range of 0 to 100 is the middle of
            // 200 pixels.
            var axis = new Axis(new DateTime(2010, 1, 1), 0m, 10, 100m, new Rectangle(0, 0, 100, 200), DailyBars(20), AxisTypeEnum.Indicator, false);
            Assert.Equal(100, axis.GetY(50m, false));
        }

        [Fact]
        public void GapChecksResolveTimesWithoutABar()
        {
            var stock = Security.CreateStock("ABC", "SMART");
            // Hourly bars exist only at 10:00 on two days; 20:00 on the first day is after the
            // session and has no bar.
            var list = new BarList(60, stock, true, null);
            list.Add(new Bar(60, 1m, 1m, 1m, 1m, 1, new DateTime(2010, 1, 4, 10, 0, 0), stock));
            list.Add(new Bar(60, 1m, 1m, 1m, 1m, 1, new DateTime(2010, 1, 5, 10, 0, 0), stock));
            var axis = new Axis(new DateTime(2010, 1, 4), 0m, 20, 10m, new Rectangle(0, 0, 210, 100), list, AxisTypeEnum.DecimalLinear, false);
            DateTime night = new DateTime(2010, 1, 4, 20, 0, 0);
            // FullCheck gives pixel 0 for that time, DayOnly puts 3:00, which is before the
            // session, on the day's first bar, and NoCheck moves the evening time on to the next
            // bar, 9:00 on the second day.
            Assert.Equal(0, axis.GetX(night, false, CheckGapEnum.FullCheck));
            Assert.Equal(axis.GetX(0, false), axis.GetX(new DateTime(2010, 1, 4, 3, 0, 0), false, CheckGapEnum.DayOnly));
            Assert.Equal(axis.GetX(list.IndexOf(new DateTime(2010, 1, 5, 9, 0, 0)), false), axis.GetX(night, false, CheckGapEnum.NoCheck));
        }
    }

    public class SecurityTests
    {
        [Fact]
        public void LiquidHoursSetTheRegularSession()
        {
            var security = new Security();
            // Each day is written yyyyMMdd:HHmm-HHmm, with days separated by semicolons; the
            // 0930-1600 range sets the regular session.
            security.SetLiquidHours("20090507:0930-1600;20090508:0930-1600");
            Assert.Equal(new TimeSpan(9, 30, 0), security.rthTradeSessionStart);
            Assert.Equal(new TimeSpan(16, 0, 0), security.rthTradeSessionEnd);
        }

        [Fact]
        public void TradingHoursTakeTheFirstOpenDayFromFirstStartToLastEnd()
        {
            var security = new Security();
            // The closed first day is skipped. The next day's ranges, 0400-0930 and 0930-2000,
            // give a pre-market start at 4:00 and an after-market end at 20:00, and the third
            // day's 0700-1500 is not used.
            security.SetTradingHours("20090509:CLOSED;20090510:0400-0930,0930-2000;20090511:0700-1500");
            Assert.Equal(new TimeSpan(4, 0, 0), security.preMarketStart);
            Assert.Equal(new TimeSpan(20, 0, 0), security.afterMarketEnd);
        }

        [Fact]
        public void EmptyOrClosedHoursKeepTheDefaults()
        {
            // With nothing to read, the defaults stay: pre-market from 6:30, regular session from
            // 9:30, Eastern time.
            var security = new Security();
            security.SetTradingHours("");
            security.SetLiquidHours("20090509:CLOSED");
            Assert.Equal(new TimeSpan(6, 30, 0), security.preMarketStart);
            Assert.Equal(new TimeSpan(9, 30, 0), security.rthTradeSessionStart);
            Assert.Equal("Eastern Standard Time", security.TimeZone.Id);
        }
    }
}
