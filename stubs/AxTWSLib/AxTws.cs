// Stand-in for the broker's ActiveX control (AxTWSLib.AxTws); there is no trading workstation
// here. It has only the members TWSServer uses and answers them from files in the folder that the
// environment variable CHARTS_FEED_DIR names:
//   SYMBOL.csv    bars, one a line, as Bar.ToString writes them: yyMMdd,HHmm,open,high,low,close,volume
//                 in the exchange's time; an optional first line
//                 "#long name|trading hours|liquid hours|time zone" gives the contract details.
//   SYMBOL.ticks  optional live trades, one "price,size" a line, replayed one a second.
// Answers come on a pool thread, as the control's events come outside the caller's call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TWSLib;

namespace AxTWSLib
{
    public class AxTws : Control
    {
        public const string FeedFolderVariable = "CHARTS_FEED_DIR";

        // error codes the broker gives: no historical data, not connected
        const int NoDataError = 162;
        const int NotConnectedError = 504;

        // tick types of last trade price and size
        const int LastPrice = 4;
        const int LastSize = 5;

        public event EventHandler<NextValidIdEventArgs> nextValidId;
        public event EventHandler<ErrMsgEventArgs> errMsg;
        public event EventHandler connectionClosed;
        public event EventHandler<TickPriceEventArgs> tickPrice;
        public event EventHandler<TickSizeEventArgs> tickSize;
        public event EventHandler<OrderStatusEventArgs> orderStatus;
        public event EventHandler<UpdatePortfolioExEventArgs> updatePortfolioEx;
        public event EventHandler<UpdateAccountValueEventArgs> updateAccountValue;
        public event EventHandler<HistoricalDataEventArgs> historicalData;
        public event EventHandler<ContractDetailsExEventArgs> contractDetailsEx;

        private readonly Dictionary<int, System.Threading.Timer> marketData = new Dictionary<int, System.Threading.Timer>();

        private class Row
        {
            public DateTime time;
            public double open, high, low, close;
            public int volume;
        }

        public int serverVersion { get; private set; }

        private static string Folder
        {
            get { return Environment.GetEnvironmentVariable(FeedFolderVariable); }
        }

        private static TimeZoneInfo ExchangeZone
        {
            get { return TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time"); }
        }

        public void connect(string host, int port, int clientId)
        {
            // Ignores host, port and clientId, and only checks that the feed folder exists. The
            // real control opens a socket to the workstation at host and port and reports that
            // server's version.
            serverVersion = !string.IsNullOrEmpty(Folder) && Directory.Exists(Folder) ? 1 : 0;
            if (serverVersion > 0)
                Raise(nextValidId, new NextValidIdEventArgs { id = 1 });
        }

        public void disconnect()
        {
            serverVersion = 0;
            lock (marketData)
            {
                foreach (var timer in marketData.Values)
                    timer.Dispose();
                marketData.Clear();
            }
            Raise(connectionClosed, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing in this stub, so no updateAccountValue or updatePortfolioEx events ever
        /// arrive. The real control starts sending them when subscribe is nonzero.
        /// </summary>
        public void reqAccountUpdates(int subscribe, string account)
        {
        }

        public IContract createContract()
        {
            return new Contract();
        }

        public void reqContractDetailsEx(int id, IContract contract)
        {
            string[] details = ReadDetails(contract.symbol);
            Later(() => Raise(contractDetailsEx, new ContractDetailsExEventArgs
            {
                contractDetails = new ContractDetails
                {
                    longName = details.Length > 0 ? details[0] : contract.symbol,
                    tradingHours = details.Length > 1 ? details[1] : string.Empty,
                    liquidHours = details.Length > 2 ? details[2] : string.Empty,
                    timeZoneId = details.Length > 3 ? details[3] : string.Empty
                }
            }));
        }

        /// <summary>
        /// Sends the symbol's bars of the window that ends at endDateTime ("yyyyMMdd HH:mm:ss GMT")
        /// and spans duration ("N D" trading days, "N M" months, "N Y" years, counted back from the
        /// last day with bars), merged into barSize ("1 min" ... "1 hour", "1 day"), then "finished".
        /// </summary>
        public void reqHistoricalDataEx(int id, IContract contract, string endDateTime, string duration,
            string barSize, string whatToShow, int useRTH, int formatDate)
        {
            // whatToShow, useRTH and formatDate are ignored here. The real control uses them to
            // choose the data type, limit bars to regular trading hours and set the date format.
            Later(() =>
            {
                if (serverVersion == 0)
                {
                    Raise(errMsg, new ErrMsgEventArgs { id = id, errorCode = NotConnectedError, errorMsg = "Not connected" });
                    return;
                }
                DateTime end = TimeZoneInfo.ConvertTimeFromUtc(DateTime.ParseExact(endDateTime.Replace(" GMT", string.Empty),
                    "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture), ExchangeZone);
                List<Row> rows = Window(ReadBars(contract.symbol).Where(r => r.time <= end).ToList(), duration);
                if (rows.Count == 0)
                {
                    Raise(errMsg, new ErrMsgEventArgs { id = id, errorCode = NoDataError,
                        errorMsg = "Historical data request returned no data for " + contract.symbol });
                    return;
                }
                int minutes = ToMinutes(barSize);
                foreach (var group in rows.GroupBy(r => minutes >= 1440 ? r.time.Date
                    : r.time.Date.AddMinutes((int)r.time.TimeOfDay.TotalMinutes / minutes * minutes)))
                {
                    string date = minutes >= 1440 ? group.Key.ToString("yyyyMMdd")
                        : TimeZoneInfo.ConvertTime(group.Key, ExchangeZone, TimeZoneInfo.Local).ToString("yyyyMMdd  HH:mm:ss");
                    Raise(historicalData, new HistoricalDataEventArgs
                    {
                        reqId = id,
                        date = date,
                        open = group.First().open,
                        high = group.Max(r => r.high),
                        low = group.Min(r => r.low),
                        close = group.Last().close,
                        volume = group.Sum(r => r.volume)
                    });
                }
                Raise(historicalData, new HistoricalDataEventArgs { reqId = id, date = "finished-" + rows[0].time.ToString("yyyyMMdd HH:mm") + "-" + end.ToString("yyyyMMdd HH:mm") });
            });
        }

        /// <summary>
        /// Replays the symbol's trades one a second, from the first again after the last.
        /// </summary>
        public void reqMktDataEx(int id, IContract contract, string genericTicks, int snapshot)
        {
            // genericTicks and snapshot are ignored, and only last-trade price and size ticks are
            // sent. The real control also sends bid and ask ticks, and a snapshot request sends
            // one set of values and stops.
            string path = Path.Combine(Folder ?? string.Empty, contract.symbol + ".ticks");
            if (!File.Exists(path))
                return;
            string[][] trades = File.ReadAllLines(path).Select(l => l.Split(',')).Where(f => f.Length == 2).ToArray();
            if (trades.Length == 0)
                return;
            int next = 0;
            lock (marketData)
                marketData[id] = new System.Threading.Timer(state =>
                {
                    string[] trade = trades[next++ % trades.Length];
                    Raise(tickPrice, new TickPriceEventArgs { id = id, tickType = LastPrice, price = double.Parse(trade[0], CultureInfo.InvariantCulture) });
                    Raise(tickSize, new TickSizeEventArgs { id = id, tickType = LastSize, size = int.Parse(trade[1]) });
                }, null, 1000, 1000);
        }

        public void cancelMktData(int id)
        {
            lock (marketData)
            {
                System.Threading.Timer timer;
                if (marketData.TryGetValue(id, out timer))
                    timer.Dispose();
                marketData.Remove(id);
            }
        }

        private static List<Row> Window(List<Row> rows, string duration)
        {
            if (rows.Count == 0 || string.IsNullOrEmpty(duration))
                return rows;
            string[] parts = duration.Split(' ');
            int count = int.Parse(parts[0]);
            DateTime lastDay = rows[rows.Count - 1].time.Date;
            DateTime firstDay;
            if (parts[1] == "Y")
                firstDay = lastDay.AddYears(-count).AddDays(1);
            else if (parts[1] == "M")
                firstDay = lastDay.AddMonths(-count).AddDays(1);
            else
            {
                var days = rows.Select(r => r.time.Date).Distinct().OrderByDescending(d => d).ToList();
                firstDay = days[Math.Min(count * (parts[1] == "W" ? 5 : 1), days.Count) - 1];
            }
            return rows.Where(r => r.time.Date >= firstDay).ToList();
        }

        private static int ToMinutes(string barSize)
        {
            string[] parts = barSize.Split(' ');
            int count = int.Parse(parts[0]);
            if (parts[1].StartsWith("hour"))
                return count * 60;
            if (parts[1].StartsWith("day"))
                return count * 1440;
            return count;
        }

        private static IEnumerable<string> ReadLines(string symbol)
        {
            string path = Path.Combine(Folder ?? string.Empty, symbol + ".csv");
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        private static string[] ReadDetails(string symbol)
        {
            string line = ReadLines(symbol).FirstOrDefault(l => l.StartsWith("#"));
            return line == null ? new string[0] : line.Substring(1).Split('|');
        }

        private static List<Row> ReadBars(string symbol)
        {
            var rows = new List<Row>();
            foreach (string line in ReadLines(symbol))
            {
                string[] f = line.Split(',');
                if (line.StartsWith("#") || f.Length != 7)
                    continue;
                rows.Add(new Row
                {
                    time = DateTime.ParseExact(f[0] + f[1], "yyMMddHHmm", CultureInfo.InvariantCulture),
                    open = double.Parse(f[2], CultureInfo.InvariantCulture),
                    high = double.Parse(f[3], CultureInfo.InvariantCulture),
                    low = double.Parse(f[4], CultureInfo.InvariantCulture),
                    close = double.Parse(f[5], CultureInfo.InvariantCulture),
                    volume = int.Parse(f[6])
                });
            }
            return rows.OrderBy(r => r.time).ToList();
        }

        private static void Later(Action action)
        {
            ThreadPool.QueueUserWorkItem(state => action());
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
                handler(this, e);
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }
    }
}
