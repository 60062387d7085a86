using System;
using System.Collections.Generic;

namespace WellaRio
{
    /// <summary>
    /// Contract between strategies and a broker or simulation backend; the server routes ticks,
    /// bars, positions and contract details back to strategies.
    /// </summary>
    public interface ITradeServer
    {
        // current positions
        Dictionary<Security, int> Portfolio { get; }

        // available funds in the account
        decimal AvailableFunds { get; }

        // number of day trades left in the account
        int DayTradesLeft { get; }

        // true if the server is operating in simulation
        bool IsSimulation { get; }

        // sync root for access of ITradeServer
        object SyncRoot { get; }

        // decisions of this server
        object TradeDecisionSyncRoot { get; }

        // true if the server is currently backfilling
        bool IsBackFilling { get; }

        // error messages so far
        List<string> ErrorLog { get; }

        // informs of new error
        event EventHandler<ErrorMessageEventArgs> ErrorMessage;

        // returns current position of this security
        int GetPosition(IStrategy strategy);

        // subscribes to tick data
        void SubscribeTicks(IStrategy strategy);

        // unsubscribes to tick data
        void UnsubscribeTicks(IStrategy strategy);

        // sends a request for historical data up to endTime for the given duration
        void SubscribeHistoricalData(IStrategy strategy, DateTime endDateTime, int interval,
            Duration duration, bool includeExpired);

        // cancels previously submitted request for historical data
        void UnsubscribeHistoricalData(IStrategy strategy);

        // drops all outstanding historical data requests
        void DropAllHistoricalDataRequests();

        // request contract details
        void RequestContractDetails(IStrategy strategy);

        // places a new order
        void PlaceOrder(IStrategy strategy, int position);
    }
}
