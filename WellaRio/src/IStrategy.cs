namespace WellaRio
{
    public interface IStrategy
    {
        // security traded by this strategy
        Security Security { get; set; }

        // chart displaying this strategy
        Chart Chart { get; set; }

        // server the strategy trades on
        ITradeServer Server { get; set; }

        // bar interval requested for historical data
        int RequestedHistoricalBarInterval { get; set; }

        // true if the strategy is trading
        bool IsActive { get; }

        /// <summary>
        /// Starts trading decisions.
        /// </summary>
        void StartTrading();

        /// <summary>
        /// Stops trading decisions.
        /// </summary>
        void StopTrading();

        // receives a new tick
        void RecieveTick(Tick t);

        // receives a historical bar; null when the backfill is finished
        void RecieveHistoricalBar(Bar b);

        // updates the current position
        void UpdatePosition(int position);

        /// <summary>
        /// Asks the server for details, which come back through RecieveContractDetails.
        /// </summary>
        void RequestContractDetails();

        // receives the contract details
        void RecieveContractDetails(string description, string tradingHours, string liquidHours, string timeZoneAbbreviation);
    }
}
