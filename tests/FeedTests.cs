/*
 * Backfills historical bars through the program-wide TWSServer, connected to the AxTws control,
 * which takes its bars from per-symbol CSV files under stubs/feed. Each test instance connects
 * through FeedCollection.Connect, asks for a backfill for a TestStrategy and waits on that
 * strategy's Done event, which the null bar closing the delivery sets. The strategy's Release
 * event can hold delivery to keep a backfill running. Every backfill ends at the same Friday 16:00
 * close, and the shared collection makes xUnit run these tests one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using WellaRio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TWSServer is one instance for the whole program, so everything that backfills through it
    /// runs in this collection, one test at a time.
    /// </summary>
    [CollectionDefinition("feed")]
    public class FeedCollection
    {
        /// <summary>
        /// Walks up from the base directory to the first folder containing stubs/feed and stores
        /// that path in the environment before connecting the shared server; every test instance
        /// calls this, so Connect runs once per test.
        /// </summary>
        public static TWSServer Connect()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "stubs", "feed")))
                folder = Path.GetDirectoryName(folder);
            Environment.SetEnvironmentVariable(AxTWSLib.AxTws.FeedFolderVariable, Path.Combine(folder, "stubs", "feed"));
            TWSServer.Instance.Connect(string.Empty, 7496, 1);
            return TWSServer.Instance;
        }
    }

    class TestStrategy : IStrategy
    {
        /// <summary>
        /// RecieveHistoricalBar adds bars under a lock on this list; the tests read it only after
        /// Done is set.
        /// </summary>
        public readonly List<Bar> Bars = new List<Bar>();
        /// <summary>
        /// Set by the null bar that ends a backfill.
        /// </summary>
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        /// <summary>
        /// Signalled from the start, so bars flow freely; a test resets it to stall delivery inside
        /// RecieveHistoricalBar.
        /// </summary>
        public readonly ManualResetEvent Release = new ManualResetEvent(true);

        public TestStrategy(string symbol, int interval)
        {
            Security = Security.CreateStock(symbol, "SMART");
            RequestedHistoricalBarInterval = interval;
        }

        public Security Security { get; set; }
        public Chart Chart { get; set; }
        public ITradeServer Server { get; set; }
        public int RequestedHistoricalBarInterval { get; set; }
        /// <summary>
        /// Only historical bars matter here; the other IStrategy members do nothing.
        /// </summary>
        public bool IsActive { get { return false; } }
        public void StartTrading() { }
        public void StopTrading() { }
        public void RecieveTick(Tick t) { }
        public void UpdatePosition(int position) { }
        public void RequestContractDetails() { }
        public void RecieveContractDetails(string description, string tradingHours, string liquidHours, string timeZone) { }

        public void RecieveHistoricalBar(Bar b)
        {
            // The wait comes before the null check, so a stalled strategy also holds back the
            // closing null bar.
            Release.WaitOne();
            if (b == null)
                Done.Set();
            else
                lock (Bars) Bars.Add(b);
        }
    }

    [Collection("feed")]
    public class FeedTests
    {
        /// <summary>
        /// A Friday, so Duration.Day covers that day's 9:30 to 16:00 session.
        /// </summary>
        static readonly DateTime Close = new DateTime(2026, 12, 11, 16, 0, 0);
        /// <summary>
        /// xUnit makes a new instance for each test, so each test connects again.
        /// </summary>
        readonly TWSServer server = FeedCollection.Connect();

        TestStrategy Backfill(string symbol, int interval, Duration duration)
        {
            var strategy = new TestStrategy(symbol, interval);
            server.SubscribeHistoricalData(strategy, Close, interval, duration, false);
            // Fails if the closing null bar does not come within 10 seconds.
            Assert.True(strategy.Done.WaitOne(10000));
            return strategy;
        }

        [Fact]
        public void BackfillDeliversTheSymbolsBarsThenANullBar()
        {
            Assert.True(server.IsConnected);
            TestStrategy strategy = Backfill("ACME", 5, Duration.Day);

            Assert.Equal(78, strategy.Bars.Count);
            Bar first = strategy.Bars[0];
            Assert.Equal(new DateTime(2026, 12, 11, 9, 30, 0), first.dateTime);
            Assert.Equal(new DateTime(2026, 12, 11, 15, 55, 0), strategy.Bars.Last().dateTime);
            // The first bar prints exactly as its line in ACME.csv, so the file's values reach the
            // strategy unchanged, and the bar carries the strategy's own Security object.
            string line = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable(AxTWSLib.AxTws.FeedFolderVariable), "ACME.csv"))
                .First(l => l.StartsWith("261211,0930"));
            Assert.Equal(line, first.ToString());
            Assert.Same(strategy.Security, first.Security);
            Assert.False(server.IsBackFilling);

            // the same close in the machine's own time
            var local = new TestStrategy("ACME", 5);
            // Converted from the security's zone to local time, the close still yields the whole
            // 78-bar day.
            server.SubscribeHistoricalData(local, TimeZoneInfo.ConvertTime(Close, local.Security.TimeZone, TimeZoneInfo.Local), 5, Duration.Day, false);
            Assert.True(local.Done.WaitOne(10000));
            Assert.Equal(78, local.Bars.Count);
        }

        [Fact]
        public void PositionsAreFoundForAnEqualSecurity()
        {
            var contract = new TWSLib.Contract { symbol = "ACME", secType = "OPT", exchange = "SMART", expiry = "20261218", strike = 90, right = "C" };
            // FromContract is private, so reflection builds the Security the server makes for this
            // call option, with strike 90.
            Security option = (Security)typeof(TWSServer).GetMethod("FromContract", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(server, new object[] { contract });
            server.Portfolio[option] = 3;
            try
            {
                // A separately built but equal option finds the position of 3, so the portfolio
                // lookup goes by equality and not by object identity.
                var strategy = new TestStrategy("ACME", 5) { Security = Security.CreateOption("ACME", "SMART", new DateTime(2026, 12, 18), 90m, OptionRight.Call) };
                Assert.Equal(3, server.GetPosition(strategy));
            }
            finally
            {
                // The server and its portfolio are shared across tests, so the entry is removed
                // even when the assertion fails.
                server.Portfolio.Remove(option);
            }
        }

        [Fact]
        public void IntervalAndDurationChooseBarSizeAndWindow()
        {
            // Hourly over a week: 7 bars a day, from 9:00 to 15:00, Monday to Friday of the
            // close's week.
            TestStrategy hourly = Backfill("ACME", 60, Duration.Week);
            Assert.Equal(35, hourly.Bars.Count);
            Assert.All(hourly.Bars, b => Assert.Equal(0, b.dateTime.Minute));
            Assert.Equal(new DateTime(2026, 12, 7, 9, 0, 0), hourly.Bars[0].dateTime);

            // Daily over a month gives the 9 weekdays of the month up to the close.
            TestStrategy daily = Backfill("ACME", Bar.dayTotalMinutes, Duration.Month);
            Assert.Equal(9, daily.Bars.Count);
            Assert.Equal(new DateTime(2026, 12, 1), daily.Bars[0].dateTime);

            // 20 minutes asks for 15 minute bars
            TestStrategy quarters = Backfill("ACME", 20, Duration.TwoDays);
            // 26 quarter hours fill each 6.5 hour session, over the close day and the day before.
            Assert.Equal(2 * 26, quarters.Bars.Count);
            Assert.All(quarters.Bars, b => Assert.Equal(0, b.dateTime.Minute % 15));
            Assert.Equal(new DateTime(2026, 12, 10), quarters.Bars[0].dateTime.Date);
        }

        [Fact]
        public void UnknownSymbolEndsTheBackfillThroughErrorMessage()
        {
            var ended = new ManualResetEvent(false);
            // For a symbol the feed does not know, the end of the backfill arrives as an
            // ErrorMessage with backFillEnd set.
            EventHandler<ErrorMessageEventArgs> handler = (sender, e) => { if (e.backFillEnd) ended.Set(); };
            server.ErrorMessage += handler;
            try
            {
                var strategy = new TestStrategy("NOSUCH", 5);
                server.SubscribeHistoricalData(strategy, Close, 5, Duration.Day, false);
                Assert.True(ended.WaitOne(10000));
                Assert.False(server.IsBackFilling);
                Assert.Empty(strategy.Bars);
            }
            finally
            {
                // Removed in finally, since the server outlives the test.
                server.ErrorMessage -= handler;
            }
        }

        [Fact]
        public void SecondRequestWhileOneRunsIsDropped()
        {
            var running = new TestStrategy("ACME", 5);
            // With Release reset, the first backfill stalls in RecieveHistoricalBar and
            // IsBackFilling stays true.
            running.Release.Reset();
            server.SubscribeHistoricalData(running, Close, 5, Duration.Day, false);
            Assert.True(server.IsBackFilling);

            var dropped = new TestStrategy("WIDG", 5);
            // This request arrives while another is running and is dropped rather than queued:
            // after the first ends and half a second passes, WIDG has neither bars nor Done.
            server.SubscribeHistoricalData(dropped, Close, 5, Duration.Day, false);
            running.Release.Set();
            Assert.True(running.Done.WaitOne(10000));
            Thread.Sleep(500);
            Assert.False(dropped.Done.WaitOne(0));
            Assert.Empty(dropped.Bars);

            // A fresh WIDG backfill then gets its full day, so the drop came from the running
            // request and not from the symbol.
            Assert.Equal(78, Backfill("WIDG", 5, Duration.Day).Bars.Count);
        }
    }
}
