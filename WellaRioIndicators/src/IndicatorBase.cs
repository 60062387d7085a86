/*
 * Shared engine for chart indicators. It picks the bar list to compute on, drives the subclass's
 * per-bar Compute in ascending order, and copies computed values onto the points of the currently
 * displayed bars. The base bar list is the chart's list at BaseInterval, or at DisplayInterval
 * when BaseInterval is 0. Subclasses register one list per plotted series in valuesList, in the
 * same order as indicatorValueList. Refresh resumes from lastComputedIndex. Changing the chart or
 * base interval discards computed data; changing the display interval or axis only forces the
 * plotted points to be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using WellaRio.Drawing;

namespace WellaRio.Indicators
{
    [Serializable]
    public abstract class IndicatorBase: IIndicator
    {
        /// <summary>
        /// Highest base bar index already computed. Refresh restarts from it, so that bar is
        /// recomputed on every pass.
        /// </summary>
        private int lastComputedIndex = 0;
        protected Chart chart;
        private int baseInterval = 0;
        protected int displayInterval;
        protected Axis axis;

        protected IndicatorValue[] indicatorValueList;

        /// <summary>
        /// When true, the next synchronization discards all plotted points and rebuilds them from
        /// the first displayed bar.
        /// </summary>
        protected bool displayChanged = true;

        /// <summary>
        /// One computed series per plotted value, paired by position with indicatorValueList. Index
        /// k in both refers to the same line.
        /// </summary>
        protected List<List<decimal>> valuesList = new List<List<decimal>>();

        private int backFillExtraBars;

        public abstract string ShortName { get; set; }

        public abstract string LongName { get; }

        public abstract string DisplayName { get; }

        public abstract bool IsOverlay { get; }

        /// <summary>
        /// SetupValuesList is virtual and runs here. In C#, derived field initializers run before
        /// this base constructor, so the subclass lists already exist when they are registered.
        /// </summary>
        public IndicatorBase()
        {
            SetupValuesList();
        }

        [Browsable(false)]
        [XmlIgnore]
        public Chart Chart
        {
            get
            {
                return chart;
            }
            set
            {
                if (value != chart)
                    Reset(false);
                chart = value;
            }
        }

        [Category("Settings")]
        [DefaultValue(0)]
        [DisplayName("Time Frame")]
        public virtual int BaseInterval
        {
            get
            {
                return baseInterval;
            }
            set
            {
                if (value != baseInterval)
                    Reset(false);
                baseInterval = value;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public int DisplayInterval
        {
            get
            {
                return displayInterval;
            }
            set
            {
                if (value != displayInterval)
                    Reset(true);
                displayInterval = value;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Axis Axis
        {
            get
            {
                return axis;
            }
            set
            {
                if (value != axis)
                    Reset(true);
                axis = value;
            }
        }

        protected virtual void SetupValuesList()
        {
            valuesList.Clear();
        }

        protected virtual void Compute(int index)
        {
        }

        /// <summary>
        /// True only for indices below lastComputedIndex, so the bar currently being recomputed
        /// counts as out of range.
        /// </summary>
        protected bool IsInRange(int index)
        {
            if (index >= 0 && index < lastComputedIndex)
                return true;
            else
                return false;
        }

        [Browsable(false)]
        [XmlIgnore]
        public IndicatorValue[] IndicatorValueList 
        { 
            get 
            { 
                // When the base time frame is finer than the display time frame, no values are
                // offered. This matches SynchronizeValueList, which skips that case.
                if (baseInterval == 0 || baseInterval >= displayInterval)
                    return indicatorValueList;
                else
                    return new IndicatorValue[0];
            }
        }

        [Category("Settings")]
        [DefaultValue(0)]
        public virtual int BackFillExtraBars
        {
            get
            {
                return backFillExtraBars;
            }
            set
            {
                backFillExtraBars = value;
            }
        }

        public void Refresh(bool hard)
        {
            if (axis == null)
                return;

            int interval;
            if (BaseInterval == 0)
                interval = DisplayInterval;
            else
                interval = BaseInterval;

            if (!chart.HasBarList(interval))
                return;

            // Only non-empty bars are counted.
            int count = chart[interval].GetNotEmptyCount();

            if (count == 0)
                return;

            // When no new bar has arrived, only the last bar is recomputed, which picks up changes
            // to a bar still forming. Otherwise every bar from lastComputedIndex to count - 1 is
            // computed and synced in order. Example: lastComputedIndex 5 and count 8 compute bars
            // 5, 6 and 7, and then store 7.
            if (lastComputedIndex == count - 1)
            {
                Compute(lastComputedIndex);
                SynchronizeValueList(lastComputedIndex);
                // A hard refresh rebuilds the line objects; a soft one refreshes the existing
                // ones.
                if (hard)
                    SetupDisplayElements();
                else
                    RefreshDisplayElements();
            }
            else
            {
                for (int i = lastComputedIndex; i < count; i++)
                {
                    Compute(i);
                    SynchronizeValueList(i);
                }
                lastComputedIndex = count - 1;

                if (hard)
                    SetupDisplayElements();
                else
                    RefreshDisplayElements();
            }
        }

        public void RefreshDisplayElements()
        {
            // Lines are built on first use. Only the first value's element list is checked.
            if (indicatorValueList[0].Elements.Count == 0)
                SetupDisplayElements();
            else
                foreach (IndicatorValue indicatorValue in indicatorValueList)
                    indicatorValue.Elements.ForEach(e => e.Refresh());
        }

        protected virtual void SetupDisplayElements()
        {
        }

        /// <summary>
        /// Walks the display bars from index to the last displayed bar and maps each to its base
        /// bar by rounding its time to the base interval. It writes that base bar's values into
        /// every series, keeping an existing point's x and replacing its y, or appending a new
        /// point. It stops at the first display bar whose base bar has not been computed yet.
        /// </summary>
        private void SynchronizeFromDisplayIndex(int index)
        {
            BarList baseBarList = chart[(BaseInterval == 0) ? DisplayInterval : BaseInterval];
            BarList bl = chart[displayInterval];

            // With no displayed bars there is nothing to sync to.
            if (axis.barList.Count == 0)
                return;

            // The plotted points start at the first displayed bar, so bar i is point i - first.
            int first = bl.IndexOf(axis.DisplayedList.First());
            int end = bl.IndexOf(axis.DisplayedList.Last());
            for (int i = index; i <= end; i++)
            {
                int lastMatch = baseBarList.IndexOf(Bar.ToBarTime(bl[i].dateTime, baseBarList.Interval));
                if (lastMatch >= valuesList[0].Count)
                    return;
                for (int k = 0; k < indicatorValueList.Length; k++)
                    if (i - first < indicatorValueList[k].Values.Count)
                        indicatorValueList[k].Values[i - first] = new ChartPoint(indicatorValueList[k].Values[i - first].x,
                                                                        valuesList[k][lastMatch]);
                    else
                        indicatorValueList[k].Values.Add(new ChartPoint(bl[i].dateTime, valuesList[k][lastMatch]));
            }
        }

        /// <summary>
        /// Pushes the values of one base bar to the display. Skipped when the base time frame is
        /// finer than the display time frame.
        /// </summary>
        private void SynchronizeValueList(int index)
        {
            if (baseInterval != 0 && baseInterval < displayInterval)
                return;

            BarList baseBarList = chart[(BaseInterval == 0) ? DisplayInterval : BaseInterval];
            BarList bl = chart[displayInterval];

            if (displayChanged)
            {
                displayChanged = false;
                foreach (IndicatorValue indicatorValue in indicatorValueList)
                    indicatorValue.Values.Clear();

                int firstDisplayedIndex = axis.barList.Count == 0 ? 0 : bl.IndexOf(axis.DisplayedList.First());
                SynchronizeFromDisplayIndex(firstDisplayedIndex);
                return;
            }

            // Finds the first displayed bar at or after the base bar's time and resyncs from there
            // to the last displayed bar. If no displayed bar is that late, nothing is updated.
            // Math.Max guards against IndexOf returning -1.
            Bar firstMatch = axis.DisplayedList.Where(b => b.dateTime >= baseBarList[index].dateTime).FirstOrDefault();
            if (firstMatch != null)
            {
                int i = Math.Max(bl.IndexOf(firstMatch), 0);
                SynchronizeFromDisplayIndex(i);
            }
        }

        /// <summary>
        /// A display-only reset keeps the computed values but marks the points for rebuild and
        /// resets each line. A full reset also recreates the series through SetupValuesList and
        /// restarts computation at bar zero.
        /// </summary>
        public virtual void Reset(bool onlyDisplay)
        {
            if (onlyDisplay)
            {
                displayChanged = true;
                foreach (IndicatorValue indicatorValue in indicatorValueList)
                    indicatorValue.Elements.ForEach(e => e.Reset());
            }
            else
            {
                displayChanged = true;
                SetupValuesList();
                lastComputedIndex = 0;
            }
        }

        /// <summary>
        /// Creates an instance with the parameterless constructor and copies every public
        /// read-write property that carries a Category attribute (settings, display and name
        /// properties). Chart, Axis and the computed data are not copied.
        /// </summary>
        public virtual IIndicator Clone()
        {
            IIndicator clone = (IIndicator)Activator.CreateInstance(GetType());
            foreach (PropertyInfo pi in GetType().GetProperties())
                if (pi.IsDefined(typeof(CategoryAttribute), false) && pi.CanRead && pi.CanWrite)
                    pi.SetValue(clone, pi.GetValue(this, null), null);
            return clone;
        }
    }
}
