using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaRio
{
    /// <summary>
    /// Holds a regular-hours and an extended-hours BarList for each time frame, both fed from the
    /// same ticks and bars.
    /// </summary>
    public class Chart
    {
        public object syncRoot = new object();
        
        #region RTH chart member properties
        public TimeSpan rthTradeSessionStart; // Chart is the place where all boundaries are respected
        public TimeSpan rthTradeSessionEnd;
        public TimeSpan preMarketStart;
        public TimeSpan afterMarketEnd;

        #endregion

        private Security security = new Security();
        public Security Security
        {
            get { return security; }
            set
            {
                // The security can be set only once, while the current one is still empty. After
                // that a new Chart is needed.
                if (!security.IsEmpty()) throw new ApplicationException("Can not set security on chart that has been already used. Use new chart instead");                
                if (value == null) return;
                security = value;
                foreach (BarList barList in rth.Values) barList.Security = value;
                foreach (BarList barList in outsideRTH.Values) barList.Security = value;
                
                // Pushes the new session times into the existing bar lists. These are copied
                // without the rounding the BarList constructor applies.
                if (security != null)
                    SetTradeSession(); // Session period can be equal for all chart marketdatacollections (chart.RTH, chart.OutsideRTH) because 
                // chart has it's barsize factor and it is equal for all of it's bars regardles of RTH bars and All Bars. Both 
                // collections have the same barsize factors.
            }
        }

        // keep common barsize factor for chart used for RTH and whole day (including extanded hours) periods
        // This will help when we need to make multi time-frame analysis including RTH and extanded hour bars
        #region internal members of the chart

        private Dictionary<int, BarList> rth = new Dictionary<int, BarList>();
        private Dictionary<int, BarList> outsideRTH = new Dictionary<int, BarList>();

        #endregion

        #region Constructor
        public Chart(Security security)
        {
            // This runs before the session fields below are set. With a null security the setter
            // returns and the default session times below are used.
            Security = security;

            if (Security != null) // Chart created without Security is intended to be used as a temp
            { // place for a  downloaded data and will be eventually saved to database. That's why
                // we need a reference to have a common Security - from containing BarList objects
                // till main Chart instance of a ticker
                rthTradeSessionStart = Security.rthTradeSessionStart;
                rthTradeSessionEnd = Security.rthTradeSessionEnd;
                preMarketStart = Security.preMarketStart;
                afterMarketEnd = Security.afterMarketEnd;
            }
            else
            { // Chart with a default security
                // Writes the field directly so the setter's once-only check is not used up.
                security = new Security();
                rthTradeSessionStart = new TimeSpan(9, 30, 0);
                rthTradeSessionEnd = new TimeSpan(16, 0, 0);
                preMarketStart = new TimeSpan(6, 30, 0);
                afterMarketEnd = new TimeSpan(19, 0, 0);
            }
                                        
        }

        public Chart(Security security, int timeFrame)
            : this(security)
        {
            // The lists get the security passed in, even when it is null. They are not given the
            // chart's default security.
            rth.Add(timeFrame, new BarList(timeFrame, security, true, this));
            outsideRTH.Add(timeFrame, new BarList(timeFrame, security, false, this));            
        }
        #endregion

        public BarList this[int timeFrame]
        {
            get
            {
                // The chart's UseRegularTradingHours setting picks which set is returned. An
                // unknown timeFrame throws KeyNotFoundException.
                if (security.UseRegularTradingHours)
                    return rth[timeFrame];
                else
                    return outsideRTH[timeFrame];
            }
        }


        public void AddBarList(int timeFrame)
        {
            // Both dictionaries always get the same keys, so checking rth alone is enough.
            if (rth.ContainsKey(timeFrame)) return;
            rth.Add(timeFrame, new BarList(timeFrame, security, true, this));
            outsideRTH.Add(timeFrame, new BarList(timeFrame, security, false, this));
        }

        public bool HasBarList(int timeFrame) {
            return rth.Keys.Contains(timeFrame);
        }

        public void Clear()
        {
            foreach (BarList barList in rth.Values)
                barList.Clear();
            foreach (BarList barList in outsideRTH.Values)
                barList.Clear();
        }
        
        // Set a trade session for the chart: RTH bar lists get the regular session, the others the extended hours
        private void SetTradeSession()
        { 
            rthTradeSessionStart = security.rthTradeSessionStart;
            rthTradeSessionEnd = security.rthTradeSessionEnd;
            preMarketStart = security.preMarketStart;
            afterMarketEnd = security.afterMarketEnd;
            foreach (BarList bl in rth.Values)
            {
                bl.tradeSessionStart = rthTradeSessionStart;
                bl.tradeSessionEnd = rthTradeSessionEnd;
            }
            foreach (BarList bl in outsideRTH.Values)
            {
                bl.tradeSessionStart = preMarketStart;
                bl.tradeSessionEnd = afterMarketEnd;
            }
        }

        // When we receive a tick with a trade or quote or size changed, we need to publish it to all barLists
        // that have been narriwed down to the ticker's symbol
        public void NewTick(Tick t)
        {
            // Each list drops ticks for other securities, and ticks outside its own session, on
            // its own.
            foreach (BarList barList in rth.Values)
                barList.Add(t);

            foreach (BarList barList in outsideRTH.Values) 
                barList.Add(t);
        }

        public void NewBar(Bar b)
        {
            foreach (BarList barList in rth.Values)
                barList.Add(b);

            foreach (BarList barList in outsideRTH.Values) 
                barList.Add(b);
        }

        public Dictionary<int, BarList> RTH { get { return rth; } }
        public Dictionary<int, BarList> OutsideRTH { get { return outsideRTH; } }
    }
}
