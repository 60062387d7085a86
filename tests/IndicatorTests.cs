/*
 * Checks indicator outputs against values worked by hand on small charts. MakeChart builds daily
 * bars from known closes and gains, and ChartOf builds them from explicit rows. Run attaches a
 * chart, a display interval and an axis over the bars from a chosen one on, then calls
 * Refresh(true), and Values reads one output line rounded to four places. The last test creates
 * every concrete IIndicator type by reflection and checks that each of its output lines has one
 * value per bar.
 */
using System;
using System.Drawing;
using System.Linq;
using WellaRio;
using WellaRio.AxisProvider;
using WellaRio.Indicators;
using Xunit;

namespace Tests
{
    public class IndicatorTests
    {
        /// <summary>
        /// Minutes in a day, used as the interval of daily bars.
        /// </summary>
        const int Daily = 1440;

        // closes 10, 12, 11, 13, 15; gains (close - open) +1, +2, -1, +2, -2
        static readonly decimal[] Closes = { 10m, 12m, 11m, 13m, 15m };
        /// <summary>
        /// Each open is the close minus the gain, so bar 0 opens at 9 and bar 4 at 17.
        /// </summary>
        static readonly decimal[] Gains = { 1m, 2m, -1m, 2m, -2m };

        /// <summary>
        /// Past the fifth bar, the close is 10 + (7i mod 5) and the gain is (i mod 3) - 1, so bar 5
        /// closes at 10 and opens at 9. Highs and lows sit 1 beyond the body, volume is 100 + 10i,
        /// and a base interval of zero adds no list.
        /// </summary>
        static Chart MakeChart(int count, params int[] baseIntervals)
        {
            var stock = Security.CreateStock("ABC", "SMART");
            var chart = new Chart(stock, Daily);
            foreach (int interval in baseIntervals.Where(i => i != 0))
                chart.AddBarList(interval);
            for (int i = 0; i < count; i++)
            {
                decimal close = i < Closes.Length ? Closes[i] : 10m + (i * 7 % 5);
                decimal open = close - (i < Gains.Length ? Gains[i] : (i % 3) - 1);
                chart.NewBar(new Bar(Daily, open, Math.Max(open, close) + 1, Math.Min(open, close) - 1, close, 100 + i * 10,
                    new DateTime(2010, 1, 4).AddDays(i), stock));
            }
            return chart;
        }

        // bars of open, high, low, close and volume, a day apart or three hours then two the next day; all zeros make an empty bar
        static Chart ChartOf(int interval, params decimal[][] bars)
        {
            var stock = Security.CreateStock("ABC", "SMART");
            var chart = new Chart(stock, interval);
            for (int i = 0; i < bars.Length; i++)
                chart.NewBar(new Bar(interval, bars[i][0], bars[i][1], bars[i][2], bars[i][3], (int)bars[i][4],
                    interval == Daily ? new DateTime(2010, 1, 4).AddDays(i) : new DateTime(2010, 1, 4, 10, 0, 0).AddHours(i >= 3 ? i + 21 : i), stock));
            return chart;
        }

        static IIndicator Run(IIndicator indicator, Chart chart, int interval = Daily, int first = 0)
        {
            BarList list = chart[interval];
            indicator.Chart = chart;
            indicator.DisplayInterval = interval;
            // The axis starts at bar first and spans the rest of the list, with prices from 0 to
            // 100 in a 400 by 200 panel.
            indicator.Axis = new Axis(list[first].dateTime, 0m, list.Count - first, 100m, new Rectangle(0, 0, 400, 200), list, AxisTypeEnum.DecimalLinear, false);
            indicator.Refresh(true);
            return indicator;
        }

        static decimal[] Values(IIndicator indicator, int line)
        {
            // Rounded to four places so hand-worked values compare exactly.
            return indicator.IndicatorValueList[line].Values.Select(p => Math.Round(p.y, 4)).ToArray();
        }

        [Fact]
        public void SmaAveragesTheLastPeriodCloses()
        {
            // Early bars average what they have: 10, then (10 + 12) / 2 = 11, then (10 + 12 + 11)
            // / 3 = 11, (12 + 11 + 13) / 3 = 12 and (11 + 13 + 15) / 3 = 13.
            var sma = Run(new SMA { Period = 3 }, MakeChart(5));
            Assert.Equal(new[] { 10m, 11m, 11m, 12m, 13m }, Values(sma, 0));
        }

        [Fact]
        public void EmaSmoothsWithTwoOverPeriodPlusOne()
        {
            // The weight is 2 / (3 + 1) = 0.5, starting from the first close: 11 + 0.5 × (13 - 11)
            // = 12, then 12 + 0.5 × (15 - 12) = 13.5.
            var ema = Run(new EMA { Period = 3 }, MakeChart(5));
            Assert.Equal(new[] { 10m, 11m, 11m, 12m, 13.5m }, Values(ema, 0));
        }

        [Fact]
        public void RsiFromAveragedGainsAndLosses()
        {
            // U and D are the bars' gains and losses smoothed with weight 0.5 = 2 / (3 + 1), so U
            // becomes 1 + 0.5 × (2 - 1) = 1.5. RSI is 100 U / (U + D), so 0.75 / (0.75 + 13/12)
            // gives 40.9091, and the first two bars give 50.
            var rsi = Run(new RSI { Period = 3 }, MakeChart(5));
            // U = 1, D = 1/3 at bar 2; then U 1.5, D 1/6; then U 0.75, D 13/12
            Assert.Equal(new[] { 50m, 50m, 75m, 90m, 40.9091m }, Values(rsi, 0));
        }

        [Fact]
        public void MacdIsTheDifferenceOfTwoEmasAndItsSignal()
        {
            // At bar 1, the weight 2/3 EMA 10 + 2/3 × 2 = 11.3333 minus the weight 0.5 EMA 10 +
            // 0.5 × 2 = 11 gives 0.3333; the signal, a weight 2/3 EMA of that line, moves from 0
            // to 0.2222.
            var macd = Run(new MACD { Period1 = 2, Period2 = 3, SignalPeriod = 2 }, MakeChart(5));
            Assert.Equal(new[] { 0m, 0.3333m, 0.1111m, 0.3704m, 0.6235m }, Values(macd, 0));
            Assert.Equal(new[] { 0m, 0.2222m, 0.1481m, 0.2963m, 0.5144m }, Values(macd, 1));
        }

        [Fact]
        public void BollingerBandsAroundTheMovingAverage()
        {
            // The middle line is the 3-bar average. Bar 2 takes closes 10 and 12, whose deviation
            // is 1, giving 11 ± 2, and the first two bars have no spread.
            var bands = Run(new BollingerBands { Period1 = 3, Period2 = 2 }, MakeChart(5));
            Assert.Equal(new[] { 10m, 11m, 11m, 12m, 13m }, Values(bands, 0));
            // two deviations of the three closes before the bar: sqrt(2/3) for bars 3 and 4
            Assert.Equal(new[] { 10m, 11m, 13m, 13.633m, 14.633m }, Values(bands, 1));
            Assert.Equal(new[] { 10m, 11m, 9m, 10.367m, 11.367m }, Values(bands, 2));
        }

        [Fact]
        public void CciMeasuresTheDeviationFromTheCurrentAverage()
        {
            var cci = Run(new CCI { Period = 3 }, MakeChart(5));
            Assert.Equal(new[] { 0m, 66.67m, 50m, 100m, 100m }, Values(cci, 0).Select(v => Math.Round(v, 2)));
            // a flat market has no deviation
            decimal[] flat = { 10m, 10m, 10m, 10m, 100m };
            // Four bars all at 10 give 0 on every bar rather than failing.
            Assert.Equal(new[] { 0m, 0m, 0m, 0m }, Values(Run(new CCI { Period = 3 }, ChartOf(Daily, flat, flat, flat, flat)), 0));
        }

        [Fact]
        public void CmfLeavesEmptyBarsOutAndGivesZeroWithoutVolume()
        {
            // money flows 200, none, 500, and a bar without volume
            Chart chart = ChartOf(Daily, new[] { 10m, 14m, 9m, 12m, 1000m }, new decimal[5], new[] { 9m, 10m, 8m, 10m, 500m }, new[] { 10m, 11m, 9m, 10m, 0m });
            // Flow is ((close - low) - (high - close)) / (high - low) × volume, so the first bar
            // gives (3 - 2) / 5 × 1000 = 200. Over 3 bars, (200 + 500) / (1000 + 500) = 0.4667,
            // with the empty bar adding nothing.
            Assert.Equal(0.4667m, Values(Run(new CMF { Period = 3 }, chart), 0)[2]);
            // With period 1, the empty bar repeats the 0.2 before it, 500 / 500 gives 1, and the
            // bar without volume gives 0.
            Assert.Equal(new[] { 0.2m, 0.2m, 1m, 0m }, Values(Run(new CMF { Period = 1 }, chart), 0));
        }

        [Fact]
        public void MaeOnASimpleAverageDropsTheCloseLeavingTheWindow()
        {
            // The middle line matches the 3-bar SMA values.
            var mae = Run(new MAE { MAType = MAE.MATypeEnum.SMA, Period = 3 }, MakeChart(5));
            Assert.Equal(new[] { 10m, 11m, 11m, 12m, 13m }, Values(mae, 0));
        }

        [Fact]
        public void PivotsOnHourlyBarsComeFromThePreviousDay()
        {
            // three hours on one day, two on the next
            Chart chart = ChartOf(60, new[] { 10m, 12m, 9m, 11m, 1m }, new[] { 11m, 13m, 10m, 12m, 1m }, new[] { 12m, 12.5m, 11m, 11.5m, 1m },
                new[] { 12m, 13m, 11m, 12m, 1m }, new[] { 12m, 14m, 12m, 13m, 1m });
            // Day one's high 13, low 9 and last close 11.5 give (13 + 9 + 11.5) / 3 = 11.1667 for
            // the second day. Index 7 is the second day's 9:00, after seven hourly slots from 9:00
            // to 15:00, and it repeats day one's 0.
            var pivots = Run(new PP { BaseInterval = 60 }, chart, 60);
            // the session's hours from 9:00 are filled in; the next day's empty 9:00 repeats the day before
            Assert.Equal(new[] { 0m, 11.1667m, 11.1667m }, Values(pivots, 0).Skip(7));
        }

        [Fact]
        public void TrixAndZlemaStartFromTheFirstRealBar()
        {
            // The first bar is empty, so TRIX gives 0 at bar 1 and only a small value at bar 2;
            // ZLEMA over one bar equals each close.
            Chart chart = ChartOf(Daily, new decimal[5], new[] { 10m, 11m, 9m, 10m, 1m }, new[] { 10m, 12m, 10m, 11m, 1m }, new[] { 11m, 12m, 10m, 11m, 1m });
            decimal[] trix = Values(Run(new TRIX { Period = 3 }, chart), 0);
            Assert.Equal(0m, trix[1]);
            Assert.InRange(trix[2], 0m, 0.05m);
            Assert.Equal(new[] { 10m, 12m, 11m, 13m, 15m }, Values(Run(new ZLEMA { Period = 1 }, MakeChart(5)), 0));
        }

        [Fact]
        public void RefreshUpdatesTheDisplayedPointsOfAScrolledChart()
        {
            // Scrolled to bar 10 of 40, only the 30 shown bars get points, and Refresh(false)
            // leaves them unchanged.
            var sma = Run(new SMA { Period = 3 }, MakeChart(40), Daily, 10);
            decimal[] shown = Values(sma, 0);
            Assert.Equal(30, shown.Length);
            sma.Refresh(false);
            Assert.Equal(shown, Values(sma, 0));
        }

        [Fact]
        public void EveryIndicatorGivesAValueForEachBar()
        {
            // Every concrete IIndicator in the assembly, each made through its parameterless
            // constructor.
            var indicators = typeof(IIndicator).Assembly.GetTypes().Where(t => typeof(IIndicator).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .Select(t => (IIndicator)Activator.CreateInstance(t)).ToList();
            Assert.True(indicators.Count >= 20);
            // The chart gets a bar list for every base interval that any indicator asks for.
            Chart chart = MakeChart(40, indicators.Select(i => i.BaseInterval).ToArray());
            foreach (IIndicator indicator in indicators)
            {
                Run(indicator, chart);
                string type = indicator.GetType().Name;
                Assert.NotEmpty(indicator.IndicatorValueList);
                // Every output line must hold one value per bar, all 40 of them.
                foreach (IndicatorValue value in indicator.IndicatorValueList)
                    Assert.True(value.Values.Count == 40, type + " " + value.Name + " has " + value.Values.Count);
            }
        }
    }
}
