using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WellaRio
{
    /// <summary>
    /// Bars are keyed by their start time, rounded to the interval, and kept sorted, so index order
    /// is time order. Writes by index are refused, and new bars come only through Add(Tick) and
    /// Add(Bar).
    /// </summary>
    public class BarList: IList<Bar>
    {
        public Chart chart; // we have a reference in Chart too but we need one here also. Here - for snippets like 
        // chart.BarLists[5].chart.security
        // Type assetClass = chart.BarLists[5].chart.security.assetClass .

        #region Time Session
        public TimeSpan tradeSessionStart; // multiplex of Interval closest to RTHTradeSessionStart
        public TimeSpan tradeSessionEnd;   // multiplex of Interval closest to RTHTradeSessionEnd .
        #endregion

        public Security Security { get; set; }

        private SortedList<DateTime, Bar> barList = new SortedList<DateTime, Bar>();

        /// <summary>
        /// length of bar. i.e. 5 minute bar => we input 5.
        /// </summary>
        protected int interval = 5;
        public int Interval { get { return interval; } }

        private Tick lastSizeOnlyTick = Tick.Empty; // this member holds last tick that carries size only

        private Bar lastWithTickRecieved;

        public BarList(int interval, Security security, bool useRTH, Chart chart)
        {
            this.interval = interval; // we need interval member while bars are not added yet
            Security = security;
            this.chart = chart;
            // Session bounds are rounded to bar boundaries here. A boundary that rounds down is
            // pushed up one step below, so the last partial bar of the session is still kept.
            tradeSessionStart = Bar.ToBarTime(useRTH ? security.rthTradeSessionStart : security.preMarketStart, this.interval);
            tradeSessionEnd = Bar.ToBarTime(useRTH ? security.rthTradeSessionEnd : security.afterMarketEnd, this.interval);
            if (tradeSessionEnd < (useRTH ? security.rthTradeSessionEnd : security.afterMarketEnd))
                tradeSessionEnd += Bar.GetSmallestTimeSpan(this.interval);
        }
        
        public void Add(Tick t)
        {
            // if empty ticker attempt to gather a data from tick, but this is not recommended since
            // tick does not carry session data
            if (t.Security != Security && String.IsNullOrEmpty(Security.Symbol)) 
                Security = t.Security; 
            if (t.Security != Security) return;
            if (!t.isTrade && !t.isIndex) return;

            DateTime dateTime = Bar.ToBarTime(t.dateTime, interval);

            // The first tick or bar of a new slot fills the whole session day with empty bars.
            // Later data for that day then finds its bar already in place.
            if (!barList.ContainsKey(dateTime))
            {
                // Daily or longer bars ignore session hours, since one bar covers the whole day.
                if (Interval < Bar.dayTotalMinutes)
                    if ((dateTime.TimeOfDay < tradeSessionStart) || (dateTime.TimeOfDay >= tradeSessionEnd)) return;
                
                ExpandToTradeSession(dateTime);
            }
            Bar b = barList[dateTime];
            lastWithTickRecieved = barList[dateTime];

            // A tick with a zero price carries size only. Its size is held and added to the next
            // priced tick in the same bar, so volume is not lost.
            if (t.trade == 0m)
            {
                // Size ticks in the same bar add up. A size tick from an earlier bar is replaced,
                // and its size never reaches a bar.
                if (lastSizeOnlyTick.dateTime == dateTime) 
                    lastSizeOnlyTick.size += t.size;
                else
                {   // we will store our size tick to merge it's size with next incoming trade tick
                    lastSizeOnlyTick = t;
                    // The stored tick time is rounded to the bar start so the comparisons above
                    // match the bar key.
                    lastSizeOnlyTick.dateTime = dateTime; // assign newly created date of the bar
                }
            }
            else
            {
                // The pending size is passed on only when a priced tick lands in the same bar. It
                // is then cleared so it is not counted twice.
                if (lastSizeOnlyTick.dateTime == dateTime)
                {
                    b.NewTick(lastSizeOnlyTick, false);
                    lastSizeOnlyTick = Tick.Empty; // reset size only tick to be empty
                }
                b.NewTick(t, false);
            }
        }        

        /// <summary>
        /// A missing time gives a new empty bar that is not stored in the list, so changes to it
        /// are lost.
        /// </summary>
        public Bar Get (DateTime dateTime)
        {
            if (barList.ContainsKey(dateTime))
                return barList[dateTime];
            else
                return new Bar(Interval, dateTime, Security);
        }

        public List<Bar> Get(DateTime from, TimeSpan period)
        { 
            DateTime begin = Bar.ToBarTime(from, Interval);
            DateTime end = begin + period;
            // Empty padding bars made by ExpandToTradeSession are left out. The range is
            // half-open, from begin up to but not including end.
            return barList.Where(b => ((b.Key >= begin) && (b.Key < end) && (!b.Value.IsEmpty()))).Select(b => b.Value).ToList();
        }

        public List<Bar> Get(int index, int count)
        {
            return barList.Values.Skip(index).Take(count).ToList();
        }

        /// <summary>
        /// Get all bars of a day before bar observed (prev trading date)
        /// </summary>
        /// <param name="bar"></param>
        /// <returns></returns>
        public List<Bar> GetDayBefore(Bar bar)
        { 
            
            // find date before the one bar has been observed with
            DateTime prevDate = bar.dateTime.Date;
            DateTime findDate = DateTime.MinValue;
            for (int i = IndexOf(bar); i >= 0; i--)
            {
                if (barList.Values[i].dateTime.Date != prevDate)
                { 
                    findDate = barList.Values[i].dateTime.Date;
                    break;
                }
            }
            if (findDate == DateTime.MinValue)
                return new List<Bar>();
            // Get starts from midnight of the found date and takes one day, so only that day's
            // non-empty bars come back.
            return Get(findDate, TimeSpan.FromDays(1));
        }        

        public bool HasBar(DateTime from, TimeSpan period)
        {
            DateTime begin = Bar.ToBarTime(from, Interval);
            DateTime end = begin + period;
            Bar bar = barList.Where(b => ((b.Key >= begin) && (b.Key < end) && (!b.Value.IsEmpty()))).Select(b=>b.Value).FirstOrDefault();
            return (bar != null);
        }

        /// <summary>
        /// Gets a last non empty bar
        /// </summary>
        /// <returns></returns>
        public Bar GetLastNotEmpty()
        {
            return barList.Where(b => !b.Value.IsEmpty()).OrderByDescending(b => b.Key).Select(b => b.Value).FirstOrDefault();
        }

        public int GetNotEmptyCount()
        {
            Bar lastNotEmpty = GetLastNotEmpty();
            if (lastNotEmpty == null)
                return 0;
            // Counts every bar up to and including the last non-empty one, empty gaps among them
            // too. Trailing empty session slots are not counted.
            return this.IndexOf(lastNotEmpty) + 1;
        }

        public void SetBackFilled(int barCount)
        {
            List<Bar> bars = GetLast(barCount);
            bars.ForEach(b => b.IsBackFilled = true);
        }

        public bool IsBackFilled(int barCount)
        {
            // Asking for zero bars is always satisfied.
            if (barCount == 0) return true;
            List<Bar> bars = GetLast(barCount);
            if (bars.Count < barCount) return false; // we have barCount needed amount of bars on the barlist

            // The bar that took the latest live tick, and any bar after it, is dropped from the
            // check. Only bars before it must be backfilled. If that bar comes first, nothing is
            // left, so the answer is false.
            int index = bars.IndexOf(lastWithTickRecieved);
            if (index != -1)
                bars = bars.Take(index).ToList();
            if (bars.Count == 0) 
                return false;

            Bar bBack = bars.Where(b => b.IsBackFilled == false).FirstOrDefault();
            return (bBack == null);
        }

        public Bar GetLastBar(int backwardsBars) // get number backwars from last bar received
        {
            // Counts back from the newest bar and stops at the first one. For example, with 10
            // bars and backwardsBars 3, this gives index 6. An empty list throws.
            return barList.Values[Math.Max(barList.Count - backwardsBars - 1, 0)];
        }
        
        public List<Bar> GetLast(int count)
        {
            return barList.Values.Skip(Math.Max(barList.Count - count, 0)).ToList();
        }

        public List<Bar> GetLast(int index, int count)
        {
            // Returns up to count bars that end at index. For example, index 4 and count 10 is cut
            // down to bars 0 to 4.
            int start = index - count + 1;

            if (start < 0)
            {
                start = 0;
                count = index + 1;
            }
            return barList.Values.Skip(start).Take(count).ToList();
        }

        public Bar GetNextBar(DateTime dateTime)
        {
            // Scans in key order, so the first match is the earliest bar at or after dateTime.
            // Null comes back when none is found.
            return barList.Where(b => (b.Value.dateTime >= dateTime)).Select(b => b.Value).FirstOrDefault();
        }

        public int IndexOf(DateTime dateTime)
        {
            if (barList.ContainsKey(dateTime))
                return IndexOf(barList[dateTime]);
            return -1;
        }

        /// <summary>
        /// Max and Min throw when the list is empty. Empty padding bars are included.
        /// </summary>
        public decimal HH { get { return barList.Values.Max(b => b.High); } }
        public decimal LL { get { return barList.Values.Min(b => b.Low); } }

        private void ExpandToTradeSession(DateTime dateTime)
        {
            // Starts at the session start of that day, whatever time came in.
            dateTime = dateTime.Date + tradeSessionStart;
            DateTime prevTime = dateTime;
            while (true) // On each loop we will add a bar to barlist with an interval defined
            {
                //  by a) tradeSession Start and End for RTH (Chart.RTH) or
                //     b) whole day session (Chart.OutsideRTH)
                barList.Add(dateTime, new Bar(Interval, dateTime, Security));
                dateTime += TimeSpan.FromMinutes(Interval);
                // The session end is exclusive. The check for time going back stops the loop if
                // adding the interval crosses midnight.
                if (dateTime.TimeOfDay >= tradeSessionEnd) break;
                // midnight passed across. Session ended
                if (dateTime.TimeOfDay < prevTime.TimeOfDay) break;
                // time span of Interval > 1 day and we added first bar to session already
                if (interval >= Bar.dayTotalMinutes) break;
                prevTime = dateTime;
            }
        }

        #region IList interface implementation
        #region custom implementation of an IList interface
        public int IndexOf(Bar item)
        {
            return barList.Values.IndexOf(item);
        }

        public void Insert(int index, Bar item)
        {
            throw new NotSupportedException("Only read manipulation is supported by means of index");
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException("Only read manipulation is supported by means of index");
        }

        public Bar this[int index]
        {
            get { return barList.Values[index]; }
            set { throw new NotSupportedException("Only read manipulation is supported by means of index"); }
        }
        #endregion

        #region ICollection interface implementation
        public int Count
        {
            get { return barList.Count; }
        }

        public void Add(Bar item)
        {
            // Bars longer than this list's interval cannot be split, so they are ignored. Shorter
            // bars are merged into the bar that holds their start time.
            if (item.Interval > interval) return;
            DateTime dateTime = Bar.ToBarTime(item.dateTime, interval);

            if (!barList.ContainsKey(dateTime))
            {
                if (Interval < Bar.dayTotalMinutes)
                    if ((dateTime.TimeOfDay < tradeSessionStart) || (dateTime.TimeOfDay >= tradeSessionEnd)) return;
                
                ExpandToTradeSession(dateTime);
            }
            barList[dateTime].MergeBar(item, false);
        }


        public void Clear()
        {
            barList.Clear();
        }

        public bool Contains(Bar item)
        {
            return barList.Values.Contains(item);
        }

        public void CopyTo(Bar[] array, int arrayIndex)
        {
            barList.Values.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
            get
            {
                // Modification by index is not allowed, while adding ticks and bars is
                return false;
            }
        }

        public bool Remove(Bar item)
        {
            // Removes by the item's own time key. This matches only when that time already lines
            // up with this list's interval.
            return barList.Remove(item.dateTime);
        }
        #endregion

        #region IEnumerable interface implementation
        IEnumerator<Bar> IEnumerable<Bar>.GetEnumerator()
        {
            foreach (Bar b in barList.Values)
                yield return b;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (Bar b in barList.Values)
                yield return b;
        }
        #endregion

        #endregion        
    }
}
