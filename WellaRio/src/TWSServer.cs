/*
 * Adapts the TWS ActiveX control to ITradeServer: a lazily created singleton hosts the control on
 * a form, turns strategy securities into contracts, and sends tick, historical data and contract
 * detail requests under per-request ticker ids. Control callbacks find their strategy through two
 * pairs of ticker/strategy dictionaries, where each ticker id maps to one strategy and each
 * strategy to one id. Price and size callbacks become Tick objects, historical rows become Bars
 * followed by a null bar, and portfolio and account callbacks update cached positions, funds and
 * day trades. Only one historical request runs at a time, gated by isBackFilling, which
 * completion, cancellation, dropping and certain error codes clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TWSLib;
using AxTWSLib;
using System.Globalization;

namespace WellaRio
{
    public class TWSServer : ITradeServer
    {
        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the second test under the lock stops two racing threads from both constructing one.
        /// </summary>
        public static TWSServer Instance
        {
            get
            {
                if (instance == null)
                    lock (syncRoot)
                        if (instance == null)
                            instance = new TWSServer();
                return instance;
            }
        }

        /// <summary>
        /// Also exposed through ErrorLog; the errMsg handler appends every message, including those
        /// that end a backfill.
        /// </summary>
        public List<string> errorLog = new List<string>();
        private object publicSyncRoot = new object();
        /// <summary>
        /// Locked around strategyList, the ticker/strategy dictionaries, nextTickerId and the
        /// isBackFilling check-and-set in the request methods.
        /// </summary>
        private object trackingSyncRoot = new object();

        public event EventHandler<ErrorMessageEventArgs> ErrorMessage;

        private static TWSServer instance;
        /// <summary>
        /// Used only for creating the singleton; it is static so it exists before any instance
        /// does.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Hosts the ActiveX control, whose instance is taken from the form's axTws1 field.
        /// </summary>
        private Form1 form;
        private AxTws axTws;
        
        // ID of the next valid order
        private int nextValidId = 0;

        // ID of the next valid ticker
        private int nextTickerId = 1;

        // collectors of tick data
        private Dictionary<int, IStrategy> marketDataTickerToStrategy = new Dictionary<int, IStrategy>();

        // collectors of tick data
        private Dictionary<IStrategy, int> marketDataStrategyToTicker = new Dictionary<IStrategy, int>();

        // collectors of Historical Data
        private Dictionary<int, IStrategy> historicalDataTickerToStrategy = new Dictionary<int, IStrategy>();

        // collectors of Historical Data
        private Dictionary<IStrategy, int> historicalDataStrategyToTicker = new Dictionary<IStrategy, int>();

        // back filling is in progress
        private volatile bool isBackFilling = false;

        // symbols we are currently tracking
        private List<IStrategy> strategyList = new List<IStrategy>();

        // strategy being requested for contract details
        IStrategy strategyRequestingContractDetails;

        // current positions
        private Dictionary<Security, int> portfolio = new Dictionary<Security, int>();

        // available funds in the account
        private decimal availableFunds;

        // number of day trades left in the account
        private int dayTradesLeft;

        // true if connected to the server
        private volatile bool isConnected = false;

        // decisions of this server
        private object tradeDecisionSyncRoot = new object();

        /// <summary>
        /// Creates the hosting form and subscribes each control callback once; the Subscribe and
        /// Request methods only send requests, and their results arrive through these handlers.
        /// </summary>
        public TWSServer()
        {
            form = new Form1();
            axTws = form.axTws1;

            // Keeps the latest next-order id reported by the control.
            axTws.nextValidId += (sender, e) =>
            {
                nextValidId = e.id;
            };

            // Every error message is logged, and the codes listed below also end any running
            // backfill.
            axTws.errMsg += (sender, e) =>
                {
                    errorLog.Add(e.errorMsg);

                    var backFillEnd = false;

                    // back filling end:
                    if (e.errorCode == 162 || e.errorCode == 200 ||
                        e.errorCode == 102 || e.errorCode == 203 || e.errorCode == 320 ||
                        e.errorCode == 321 || e.errorCode == 322 || e.errorCode == 323 ||
                        e.errorCode == 326 || e.errorCode == 357 || e.errorCode == 503 ||
                        e.errorCode == 517 || e.errorCode == 527)
                    {
                        // Clearing isBackFilling lets the next SubscribeHistoricalData call go
                        // ahead; the strategy's entries stay in the historical maps until
                        // UnsubscribeHistoricalData or DropAllHistoricalDataRequests removes them,
                        // so that strategy's own new request still returns early.
                        backFillEnd = true;
                        isBackFilling = false;
                    }

                    // Subscribers are invoked on the thread pool, so this callback returns without
                    // waiting for them.
                    OnErrorMessage(e.errorMsg, backFillEnd);
                };

            axTws.connectionClosed += (sender, e) =>
                {
                    // Only the flag is cleared; subscriptions and ticker maps stay in place.
                    isConnected = false;
                };

            // Prices for ids no longer in the market data map, e.g. after UnsubscribeTicks, are
            // dropped.
            axTws.tickPrice += (sender, e) =>
            {
                if (!marketDataTickerToStrategy.ContainsKey(e.id))
                    return;

                IStrategy strategy = marketDataTickerToStrategy[e.id];
                Tick t;

                // Codes outside the enum fall back to unknown and reach default; only bid, ask and
                // last prices become ticks, each with size 0 and the current time in the
                // security's zone, e.g. code 4 gives a trade tick.
                switch (Enum<TickType>.FromValue(e.tickType, TickType.unknown))
                {
                    case TickType.bid:
                        t = Tick.NewBid(strategy.Security, GetMarketTime(strategy.Security.TimeZone), 
                            Convert.ToDecimal(e.price), 0);
                        break;
                    case TickType.ask:
                        t = Tick.NewAsk(strategy.Security, GetMarketTime(strategy.Security.TimeZone), 
                            Convert.ToDecimal(e.price), 0);
                        break;
                    case TickType.last:
                        t = Tick.NewTrade(strategy.Security, GetMarketTime(strategy.Security.TimeZone), 
                            Convert.ToDecimal(e.price), 0);
                        break;
                    case TickType.ask_size:
                        return;
                    default:
                        return;
                }

                strategy.RecieveTick(t);
            };

            // Sizes arrive apart from prices: each becomes a tick of the same side with price 0,
            // e.g. code 5 (last_size) gives a trade tick carrying only the reported size.
            axTws.tickSize += (sender, e) =>
            {
                if (!marketDataTickerToStrategy.ContainsKey(e.id))
                    return;

                IStrategy strategy = marketDataTickerToStrategy[e.id];

                Tick t;

                switch (Enum<TickType>.FromValue(e.tickType, TickType.unknown))
                {
                    case TickType.bid_size:
                        t = Tick.NewBid(strategy.Security, GetMarketTime(strategy.Security.TimeZone), 0, e.size);
                        break;
                    case TickType.ask_size:
                        t = Tick.NewAsk(strategy.Security, GetMarketTime(strategy.Security.TimeZone), 0, e.size);
                        break;
                    case TickType.last_size:
                        t = Tick.NewTrade(strategy.Security, GetMarketTime(strategy.Security.TimeZone), 0, e.size);
                        break;
                    default:
                        return;
                }

                strategy.RecieveTick(t);
            };

            // Order status callbacks are ignored; positions reach strategies through
            // updatePortfolioEx instead.
            axTws.orderStatus += (sender, e) =>
            {
                // only update the server from the strategies
                return;
            };

            // Caches the position under the security built from the contract, then forwards it to
            // the tracked strategy whose Security is equal by ==; SingleOrDefault throws if two
            // tracked strategies match, which AddStrategy's duplicate check prevents.
            axTws.updatePortfolioEx += (sender, e) =>
            {
                portfolio[FromContract(e.contract)] = e.position;
                IStrategy strategy;

                lock (trackingSyncRoot)
                {
                    var security = FromContract(e.contract);

                    strategy = strategyList.Where(s => s.Security == security).SingleOrDefault();

                    // An untracked security still updates the portfolio but notifies no strategy.
                    if (strategy == null)
                        return;
                }

                // Called after the lock is released, so strategy code does not run while
                // trackingSyncRoot is held.
                strategy.UpdatePosition(e.position);

            };

            // Only two account keys are read and all others are ignored; funds parse with the
            // invariant culture, so a dot is the decimal separator whatever the machine's locale.
            axTws.updateAccountValue += (sender, e) =>
                {
                    if (e.key == "AvailableFunds")
                    {
                        availableFunds = decimal.Parse(e.value, CultureInfo.InvariantCulture);
                    }
                    else if (e.key == "DayTradesRemaining")
                    {
                        int dayTrades = int.Parse(e.value);
                        // A value of -1 is stored as 9999, so DayTradesLeft never reports -1.
                        dayTradesLeft = dayTrades == -1 ? 9999 : dayTrades; 
                    }
                };

            // Rows arrive one bar at a time for the request id, and a date string starting with
            // finished marks the end of the request.
            axTws.historicalData += (sender, e) =>
                {
                    // if nothing is going on, return
                    if (!historicalDataTickerToStrategy.ContainsKey(e.reqId))
                        return;

                    // which strategy we are talking about?
                    IStrategy strategy = historicalDataTickerToStrategy[e.reqId];

                    // finished event
                    if (e.date.StartsWith("finished"))
                    {
                        // The strategy's entries are removed and isBackFilling cleared before it
                        // is told, so it can start a new request from inside
                        // RecieveHistoricalBar(null).
                        lock (trackingSyncRoot)
                        {
                            historicalDataTickerToStrategy.Remove(e.reqId);
                            historicalDataStrategyToTicker.Remove(strategy);
                        }
                        isBackFilling = false;
                        strategy.RecieveHistoricalBar(null);
                        return;
                    }

                    DateTime date;

                    // Daily and longer bars carry only a date and are kept as is; intraday bars
                    // carry date, two spaces, then time, and are converted to the security's zone.
                    if (strategy.RequestedHistoricalBarInterval >= Bar.dayTotalMinutes)
                    {
                        date = DateTime.ParseExact(e.date, "yyyyMMdd", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        date = DateTime.ParseExact(e.date, "yyyyMMdd  HH:mm:ss", CultureInfo.InvariantCulture);
                        // ParseExact returns an Unspecified kind, which ToMarketTime treats as
                        // machine-local time before converting.
                        date = ToMarketTime(date, strategy.Security.TimeZone);
                    }
                    
                    // Bars are stamped with the strategy's RequestedHistoricalBarInterval, while
                    // the bar size sent to the server is chosen separately in
                    // SubscribeHistoricalData.
                    Bar bar = new Bar(
                        strategy.RequestedHistoricalBarInterval,
                        Convert.ToDecimal(e.open),
                        Convert.ToDecimal(e.high),
                        Convert.ToDecimal(e.low),
                        Convert.ToDecimal(e.close),
                        e.volume,
                        date,
                        strategy.Security);
                    strategy.RecieveHistoricalBar(bar);
                };

            // Details go to whichever strategy made the most recent RequestContractDetails call.
            axTws.contractDetailsEx += (sender, e) => 
            {
				// Send to strategy
                IStrategy strategy = strategyRequestingContractDetails;
				strategy.RecieveContractDetails(e.contractDetails.longName, e.contractDetails.tradingHours,
                    e.contractDetails.liquidHours, e.contractDetails.timeZoneId);
            };
        }

        /// <summary>
        /// Resolved once from the system time zone list when the type initialises; ticks and bars
        /// use each security's own TimeZone.
        /// </summary>
        public static TimeZoneInfo MarketTimeZone =
            TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        protected void OnErrorMessage(string message, bool backFillEnd)
        {
            ThreadPool.QueueUserWorkItem(state => 
                {
                    // Copying the delegate to a local before the null test keeps an unsubscribe
                    // between check and call from leaving a null to invoke.
                    EventHandler<ErrorMessageEventArgs> eventHandler = this.ErrorMessage;
                    if (eventHandler != null)
                        eventHandler(this, new ErrorMessageEventArgs { message = message, backFillEnd = backFillEnd });
                });
        }

        /// <summary>
        /// Maps a broker contract to a Security; unknown secType values become cash. Expiry is
        /// parsed as year and month, or as a full date.
        /// </summary>
        private Security FromContract(TWSLib.IContract contract)
        {
            // Options and future options both map to Security.CreateOption, and the right is read
            // from its first character, so P and PUT give Put while any other letter gives Call.
            Security security = null;

            // get security type
            if (contract.secType == "STK")
                security = Security.CreateStock(contract.symbol, contract.exchange);
            else if (contract.secType == "OPT")
                security = Security.CreateOption(contract.symbol, contract.exchange,
                    DateTime.ParseExact(contract.expiry, new[] { "yyyyMM", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None),
                    (decimal)contract.strike, contract.right[0] == 'P' ? OptionRight.Put : OptionRight.Call);
            else if (contract.secType == "FUT")
                security = Security.CreateFuture(contract.symbol, contract.exchange,
                    DateTime.ParseExact(contract.expiry, new[] { "yyyyMM", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None));
            else if (contract.secType == "IND")
                security = Security.CreateIndex(contract.symbol, contract.exchange);
            else if (contract.secType == "FOP")
                security = Security.CreateOption(contract.symbol, contract.exchange,
                    DateTime.ParseExact(contract.expiry, new[] { "yyyyMM", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None),
                    (decimal)contract.strike, contract.right[0] == 'P' ? OptionRight.Put : OptionRight.Call);
            else
                security = Security.CreateCash(contract.symbol, contract.exchange);


            return security;
        }

        private TWSLib.IContract ToContract(Security security)
        {
            // Every contract is priced in USD, and expiries are sent as year and month only,
            // whatever day the security's Expiration holds.
            TWSLib.IContract contract = axTws.createContract();

            contract.symbol = security.Symbol;
            contract.exchange = security.Exchange;
            // The primary exchange is set only when present and not SMART; otherwise the control's
            // default stays.
            if (!string.IsNullOrEmpty(security.PrimaryExchange) && security.PrimaryExchange != "SMART")
                contract.primaryExchange = security.PrimaryExchange;
            contract.currency = "USD";
            if (security.SecurityType == SecurityType.Stock)
                contract.secType = "STK";
            else if (security.SecurityType == SecurityType.Option)
            {
                contract.secType = "OPT";
                contract.expiry = security.Expiration.ToString("yyyyMM");
                // Options send PUT or CALL, while future options further down send P or C.
                contract.right = security.Right == OptionRight.Put ? "PUT" : "CALL";
                contract.strike = (double)security.StrikePrice;
                // Multiplier is set only when nonzero, leaving the control's default otherwise.
                if (security.Multiplier != 0)
                    contract.multiplier = security.Multiplier.ToString();
            }
            else if (security.SecurityType == SecurityType.Future)
            {
                contract.secType = "FUT";
                contract.expiry = security.Expiration.ToString("yyyyMM");
                if (security.Multiplier != 0)
                    contract.multiplier = security.Multiplier.ToString();
            }
            else if (security.SecurityType == SecurityType.Index)
            {
                contract.secType = "IND";
            }
            else if (security.SecurityType == SecurityType.FutureOption)
            {
                contract.secType = "FOP";
                contract.expiry = security.Expiration.ToString("yyyyMM");
                contract.right = security.Right == OptionRight.Put ? "P" : "C";
                contract.strike = (double)security.StrikePrice;
                if (security.Multiplier != 0)
                    contract.multiplier = security.Multiplier.ToString();
            }
            else
                contract.secType = "CASH";

            return contract;
        }

        // error messages so far
        public List<string> ErrorLog { get { return errorLog; } }

        public bool IsSimulation { get { return false; } }
        public object SyncRoot { get { return publicSyncRoot; } }

        public bool IsBackFilling { get { return isBackFilling; } }

        /// <summary>
        /// Returns a copy made under the lock, so callers can enumerate it while strategies are
        /// added.
        /// </summary>
        public List<Security> SymbolList 
        {
            get 
            { 
                List <Security> symbolList;
                lock (trackingSyncRoot)
                {
                    symbolList = strategyList.Select(s => s.Security).ToList();
                }
                return symbolList;
            }
        }

        /// <summary>
        /// Returns the dictionary itself, which updatePortfolioEx keeps writing to.
        /// </summary>
        public Dictionary<Security, int> Portfolio { get { return portfolio; } }
        public decimal AvailableFunds { get { return availableFunds; } }
        public int DayTradesLeft { get { return dayTradesLeft; } }
        public bool IsConnected { get { return isConnected; } }
        public object TradeDecisionSyncRoot { get { return tradeDecisionSyncRoot; } }


        public void Connect(string hostName, int port, int clientID)
        {
            axTws.connect(hostName, port, clientID);
            // Success is judged by a positive serverVersion after connect returns; only then are
            // account updates requested, which drive the updatePortfolioEx and updateAccountValue
            // handlers.
            isConnected = axTws.serverVersion > 0;

            if (isConnected)
                axTws.reqAccountUpdates(1, string.Empty);
        }

        public void Disconnect()
        {
            // The flag is cleared before disconnecting, so IsConnected reads false while the
            // control shuts down.
            isConnected = false;
            axTws.disconnect();
        }

        public static DateTime GetMarketTime(TimeZoneInfo timeZone)
        {
            // Derived from UTC, so the machine's own zone has no effect on the result.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);
        }

        /// <summary>
        /// Treats Local and Unspecified as machine-local, e.g. 09:30 on a UTC+1 machine becomes
        /// 08:30 UTC, then 03:30 in Eastern winter time.
        /// </summary>
        public static DateTime ToMarketTime(DateTime dt, TimeZoneInfo timeZone)
        {
            // assume local time zone
            if (dt.Kind != DateTimeKind.Utc) 
                dt = dt.ToUniversalTime();

            return TimeZoneInfo.ConvertTimeFromUtc(dt, timeZone);
        }

        /// <summary>
        /// An already subscribed strategy is ignored, so each strategy holds one ticker id; both
        /// maps are filled before the request is sent so the first callback can find the strategy.
        /// </summary>
        public void SubscribeTicks(IStrategy strategy)
        {
            lock (trackingSyncRoot)
            {
                if (marketDataStrategyToTicker.ContainsKey(strategy))
                    return;

                // One counter serves market data, historical and contract detail requests, so no
                // two requests share an id.
                int newTickerId = nextTickerId++;
                TWSLib.IContract contract = ToContract(strategy.Security);
                marketDataTickerToStrategy.Add(newTickerId, strategy);
                marketDataStrategyToTicker.Add(strategy, newTickerId);

                axTws.reqMktDataEx(newTickerId, contract, string.Empty, 0);
            }
        }

        /// <summary>
        /// Unknown strategies are ignored; after cancelling, the map entries are removed so late
        /// callbacks for the id fail the handlers' ContainsKey check.
        /// </summary>
        public void UnsubscribeTicks(IStrategy strategy)
        {
            lock (trackingSyncRoot)
            {
                if (marketDataStrategyToTicker.ContainsKey(strategy))
                {
                    int tickerId = marketDataStrategyToTicker[strategy];
                    axTws.cancelMktData(tickerId);
                    marketDataTickerToStrategy.Remove(tickerId);
                    marketDataStrategyToTicker.Remove(strategy);
                }
            }
        }

        public int GetPosition(IStrategy strategy)
        {
            // Securities never reported by the portfolio callback give 0.
            if (portfolio.ContainsKey(strategy.Security))
                return portfolio[strategy.Security];

            return 0;
        }

        /// <summary>
        /// Registers the strategy and points its Server here only if no tracked strategy has an ==
        /// equal security; a duplicate is ignored and its Server is left untouched.
        /// </summary>
        public void AddStrategy(IStrategy strategy)
        {
            var eligibleSymbols = strategyList.Where(s => s.Security == strategy.Security);
            if (eligibleSymbols.Count() != 0)
                return;

            strategy.Server = this;
            
            strategyList.Add(strategy);
        }

        public void SubscribeHistoricalData(IStrategy strategy, DateTime endDateTime, int interval, Duration duration, bool includeExpired)
        {
            lock (trackingSyncRoot)
            {
                // Returns without requesting when this strategy already has an open request or any
                // backfill is running; neither case raises an error, so callers can check
                // IsBackFilling first.
                if (historicalDataStrategyToTicker.ContainsKey(strategy))
                    return;

                // too much at a time; index out of range exception internal to TWS otherwise
                if (isBackFilling) return;
                isBackFilling = true;

                int newTickerId = nextTickerId++;
                TWSLib.IContract contract = ToContract(strategy.Security);
                // Expired contracts are asked for only when the security has an expiration, e.g. a
                // security whose Expiration is MinValue sends 0 even if includeExpired is true.
                contract.includeExpired = includeExpired && strategy.Security.Expiration != DateTime.MinValue ? 1 : 0;

                historicalDataTickerToStrategy.Add(newTickerId, strategy);
                historicalDataStrategyToTicker.Add(strategy, newTickerId);

                // defines the bar size of the backfill
                TimeSpan barSize = TimeSpan.FromMinutes(interval);
                string barSizeArg = null;
                // The interval in minutes is rounded down to a supported size: 1 gives 1 min, 2 to
                // 4 give 2 mins, 10 gives 5 mins, 45 gives 30 mins, 60 up to below Bar.day gives 1
                // hour and larger ones 1 day; values below 1 also give 2 mins.
                if (interval == 1) barSizeArg = "1 min";
                else if (interval < 5) barSizeArg = "2 mins";
                else if (interval < 15) barSizeArg = "5 mins";
                else if (interval < 30) barSizeArg = "15 mins";
                else if (interval < 60) barSizeArg = "30 mins";
                else if (barSize < Bar.day) barSizeArg = "1 hour";
                else if (barSize < Bar.week) barSizeArg = "1 day";
                else if (barSize < Bar.month) barSizeArg = "1 day";
                else barSizeArg = "1 day";

                string durationArg = null;
                // DontChange and any value not listed leave durationArg null.
                if (duration == Duration.Day) durationArg = "1 D";
                else if (duration == Duration.TwoDays) durationArg = "2 D";
                else if (duration == Duration.Week) durationArg = "5 D";
                else if (duration == Duration.Month) durationArg = "1 M";
                else if (duration == Duration.ThreeMonths) durationArg = "3 M";
                else if (duration == Duration.Year) durationArg = "1 Y";

                string dateTime = string.Empty;

                // Unspecified times are read as wall time in the security's zone and Local ones in
                // the machine's, and sent as GMT, e.g. 16:00 Eastern becomes 21:00 GMT in winter.
                if (endDateTime.Kind == DateTimeKind.Local)
                    endDateTime = endDateTime.ToUniversalTime();
                else if (endDateTime.Kind == DateTimeKind.Unspecified)
                    endDateTime = TimeZoneInfo.ConvertTimeToUtc(endDateTime, strategy.Security.TimeZone);
                dateTime = endDateTime.ToString("yyyyMMdd HH:mm:ss") + " GMT";

                // Requests trade bars, with the regular-hours flag taken from the security; the
                // last argument asks for formatted date strings, which the historicalData handler
                // parses.
                axTws.reqHistoricalDataEx(newTickerId, contract,
                    dateTime, // "yyyyMMdd HH:mm:ss"
                    durationArg, barSizeArg, "TRADES", strategy.Security.UseRegularTradingHours ? 1 : 0, 1);
            }
        }

        /// <summary>
        /// Removes the request locally and clears isBackFilling without telling the server or the
        /// strategy; later rows for the old id fail the handler's ContainsKey check.
        /// </summary>
        public void UnsubscribeHistoricalData(IStrategy strategy)
        {
            lock (trackingSyncRoot)
            {
                if (historicalDataStrategyToTicker.ContainsKey(strategy))
                {
                    int tickerId = historicalDataStrategyToTicker[strategy];
                    historicalDataTickerToStrategy.Remove(tickerId);
                    historicalDataStrategyToTicker.Remove(strategy);
                    isBackFilling = false;
                }
            }
        }

        public void DropAllHistoricalDataRequests()
        {
            lock (trackingSyncRoot)
            {
                // Iterates a copied key list because the loop removes from the dictionary; each
                // dropped strategy gets the null end bar as if its backfill had finished.
                foreach (var strategy in historicalDataStrategyToTicker.Keys.ToList())
                {
                    historicalDataTickerToStrategy.Remove(historicalDataStrategyToTicker[strategy]);
                    historicalDataStrategyToTicker.Remove(strategy);
                    strategy.RecieveHistoricalBar(null);
                }
                isBackFilling = false;
            }
        }

        public void RequestContractDetails(IStrategy strategy)
        {
            lock (trackingSyncRoot)
            {
                // Uses a fresh ticker id, but the reply is routed only through
                // strategyRequestingContractDetails, which this call overwrites.
                int newTickerId = nextTickerId++;
                TWSLib.IContract contract = ToContract(strategy.Security);
                strategyRequestingContractDetails = strategy;
                axTws.reqContractDetailsEx(newTickerId, contract);
            }

        }

        public void PlaceOrder(IStrategy strategy, int position)
        {

        }
    }
}
