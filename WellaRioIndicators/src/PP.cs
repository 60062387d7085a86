/*
 * Computes classic floor pivot points for a chart: one pivot line plus three resistance and three
 * support lines, reported as an overlay. Compute(int) is called once per bar index in ascending
 * order. For each index it appends a zeroed slot to seven parallel value lists and a date list. It
 * then either copies the previous slot (for an empty bar or the same calendar day) or derives new
 * levels from the previous day's high, low and close through the static Compute. SetupValuesList
 * and SetupDisplayElements bind the lists to named lines and colors by position, and Reset(false)
 * empties every list so computation starts again at index 0.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System;
using System.Drawing.Design;
using WellaRio.Drawing;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    [Serializable]
    public class PP : IndicatorBase
    {
        #region Constants

        private const string baseName = "PP";
        private const string longName = "PP - Pivot Points";

        #endregion

        #region PrivateVariables

        /// <summary>
        /// Never initialized here, so it holds DashStyle.Solid (the enum's zero value) until set.
        /// It is shared by all seven lines.
        /// </summary>
        private DashStyle dashStyle;

        /// <summary>
        /// Seven parallel lists, one slot per index of the source bar list. Compute appends to all
        /// of them together, so they always have the same length.
        /// </summary>
        private List<decimal> ppValues = new List<decimal>();
        private List<decimal> r1Values = new List<decimal>();
        private List<decimal> r2Values = new List<decimal>();
        private List<decimal> r3Values = new List<decimal>();
        private List<decimal> s1Values = new List<decimal>();
        private List<decimal> s2Values = new List<decimal>();
        private List<decimal> s3Values = new List<decimal>();

        /// <summary>
        /// Calendar date of each slot, used to tell whether a bar starts a new day. For an empty
        /// bar it repeats the previous slot's date.
        /// </summary>
        private List<DateTime> dates = new List<DateTime>();

        /// <summary>
        /// Interval key used to fetch the source bars from the chart. It defaults to
        /// Bar.dayTotalMinutes, and 0 makes Compute use the display interval instead.
        /// </summary>
        private int baseInterval = Bar.dayTotalMinutes;
        private int backFillExtraBars = 2;
        private Color ppColor = Color.Red;
        private Color resistanceColor = Color.Blue;
        private Color supportColor = Color.Green;
        private int width = 1;
        private string name = "PP";

        #endregion

        #region Constructor

        public PP()
        {
        }

        #endregion

        #region Properties

        [Category("Settings")]
        [DefaultValue(1440)]
        public override int BaseInterval
        {
            get { return baseInterval; }
            // Only a real change resets the stored levels, and it does so before the new value is
            // stored. Assigning the current value keeps all computed data.
            set
            {
                if (value != baseInterval)
                    Reset(false);

                baseInterval = value;
            }
        }

        [Category("Settings")]
        [DefaultValue(2)]
        public override int BackFillExtraBars
        {
            get { return backFillExtraBars; }
            // Stored as given; unlike BaseInterval, changing it does not clear the computed
            // values.
            set
            {
                backFillExtraBars = value;
            }
        }

        #endregion

        #region Calculate Methods

        protected override void SetupValuesList()
        {
            // The names are listed in the same order as the lists added below: pivot, R1 to R3,
            // then S1 to S3. SetupDisplayElements assigns colors by these positions, so the two
            // orders must stay matched.
            indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue{Name = baseName},
                new IndicatorValue{Name = "R1"},
                new IndicatorValue{Name = "R2"},
                new IndicatorValue{Name = "R3"},
                new IndicatorValue{Name = "S1"},
                new IndicatorValue{Name = "S2"},
                new IndicatorValue{Name = "S3"},
            };

            // Cleared first, so calling setup again replaces the seven lists instead of appending
            // a second set.
            valuesList.Clear();
            valuesList.Add(ppValues);
            valuesList.Add(r1Values);
            valuesList.Add(r2Values);
            valuesList.Add(r3Values);
            valuesList.Add(s1Values);
            valuesList.Add(s2Values);
            valuesList.Add(s3Values);
        }

        protected override void SetupDisplayElements()
        {
            // Existing elements are removed first, so repeated calls replace each graph instead of
            // stacking duplicates.
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();
            indicatorValueList[2].Elements.Clear();
            indicatorValueList[3].Elements.Clear();
            indicatorValueList[4].Elements.Clear();
            indicatorValueList[5].Elements.Clear();
            indicatorValueList[6].Elements.Clear();

            // Colors are chosen by position: slot 0 uses ppColor, slots 1 to 3 use resistanceColor
            // and slots 4 to 6 use supportColor. Width and dashStyle are read here, so changes to
            // them show only when this method runs again.
            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, ppColor, width, dashStyle, axis));
            indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, resistanceColor, width, dashStyle, axis));
            indicatorValueList[2].Elements.Add(new LineGraph(indicatorValueList[2].Values, resistanceColor, width, dashStyle, axis));
            indicatorValueList[3].Elements.Add(new LineGraph(indicatorValueList[3].Values, resistanceColor, width, dashStyle, axis));
            indicatorValueList[4].Elements.Add(new LineGraph(indicatorValueList[4].Values, supportColor, width, dashStyle, axis));
            indicatorValueList[5].Elements.Add(new LineGraph(indicatorValueList[5].Values, supportColor, width, dashStyle, axis));
            indicatorValueList[6].Elements.Add(new LineGraph(indicatorValueList[6].Values, supportColor, width, dashStyle, axis));
        }

        /// <summary>
        /// Fills slot index in every list. Indices must arrive in ascending order without gaps: a
        /// slot is appended only when index equals the current count. A call for an index that
        /// already exists overwrites that slot.
        /// </summary>
        protected override void Compute(int index) 
        {
            // A BaseInterval of 0 means there is no separate source interval, so the bars of the
            // display interval are used.
            BarList bars = chart[BaseInterval == 0 ? DisplayInterval : BaseInterval];

            if (index < 0)
            {
                //Get a notification back from neg. index so method can use it in recurisive cycle.
                return;
            }

            if (index >= bars.Count)
            {
                //Probably shares bar base interval under display interval.
                //Want to take the imported bars smaller then base interval.
                return;
            }

            // On the first visit to this index, a zero slot is added to each of the eight lists,
            // and the slot stores the bar's date.
            if (index == ppValues.Count)
            {
                // All eight lists grow together in steps of 100 instead of relying on List's
                // automatic growth.
                if (ppValues.Count == ppValues.Capacity)
                {
                    ppValues.Capacity += 100;
                    r1Values.Capacity += 100;
                    r2Values.Capacity += 100;
                    r3Values.Capacity += 100;
                    s1Values.Capacity += 100;
                    s2Values.Capacity += 100;
                    s3Values.Capacity += 100;
                    dates.Capacity += 100;
                }
                ppValues.Add(0);
                r1Values.Add(0);
                r2Values.Add(0);
                r3Values.Add(0);
                s1Values.Add(0);
                s2Values.Add(0);
                s3Values.Add(0);
                // Only the date part is stored, so intraday bars from the same day compare equal
                // in the check further down.
                dates.Add(bars[index].dateTime.Date);
            }

            // An empty bar carries the whole previous slot forward, including its date, so the
            // next non-empty bar still compares against the last real day. At index 0 there is
            // nothing to copy, and the slot stays at zero.
            if (bars[index].IsEmpty())
            {
                //Make empty values.
                if (index == 0) return;

                ppValues[index] = ppValues[index - 1];
                r1Values[index] = r1Values[index - 1];
                r2Values[index] = r2Values[index - 1];
                r3Values[index] = r3Values[index - 1];
                s1Values[index] = s1Values[index - 1];
                s2Values[index] = s2Values[index - 1];
                s3Values[index] = s3Values[index - 1];
                dates[index] = dates[index - 1];

                return;
            }
    
            decimal pp = 0;
            decimal r1 = 0;
            decimal r2 = 0;
            decimal r3 = 0;
            decimal s1 = 0;
            decimal s2 = 0;
            decimal s3 = 0;

            // On the same calendar day as the previous slot, the levels stay fixed for the whole
            // day and are reused without rescanning. Index 0, or the first bar of a new day, falls
            // through to recalculation.
            if (index != 0 && dates[index - 1] == bars[index].dateTime.Date)
            {
                pp = ppValues[index - 1];
                r1 = r1Values[index - 1];
                r2 = r2Values[index - 1];
                r3 = r3Values[index - 1];
                s1 = s1Values[index - 1];
                s2 = s2Values[index - 1];
                s3 = s3Values[index - 1];
            }
            else
            {
                decimal high = 0;
                decimal low = 0;
                decimal close = 0;

                // The previous day is made of the source bars of the last earlier day that has
                // any, so daily and intraday BaseIntervals give the same high, low and close.
                List<Bar> earlier = bars.Take(index).Where(b => !b.IsEmpty() && b.dateTime.Date < bars[index].dateTime.Date).ToList();

                // If there is no earlier day (the first day in the data), high, low and close stay
                // 0, so every level comes out 0.
                if (earlier.Count > 0)
                {
                    // Keeps only bars dated like the last earlier bar, which is the most recent
                    // prior day. From those bars it takes the highest High, the lowest Low and the
                    // Close of the last bar. Every new day rescans all bars before index.
                    List<Bar> previousDay = earlier.Where(b => b.dateTime.Date == earlier.Last().dateTime.Date).ToList();
                    high = previousDay.Max(b => b.High);
                    low = previousDay.Min(b => b.Low);
                    close = previousDay.Last().Close;
                }

                Compute(high, low, close, out pp, out r1, out r2, out r3, out s1, out s2, out s3);
            }

            // Both branches end here and overwrite whatever an earlier call stored at this index.
            ppValues[index] = pp;
            r1Values[index] = r1;
            r2Values[index] = r2;
            r3Values[index] = r3;
            s1Values[index] = s1;
            s2Values[index] = s2;
            s3Values[index] = s3;
        }

        /// <summary>
        /// Applies the floor pivot formulas to one day's high, low and close. It is public and
        /// static, so it works without an instance. Example: high 110, low 90, close 100 gives PP
        /// 100, R1 110, S1 90, R2 120, S2 80, R3 130 and S3 70.
        /// </summary>
        public static void Compute(decimal high, decimal low, decimal close,
            out decimal PP, out decimal R1, out decimal R2, out decimal R3, out decimal S1, out decimal S2, out decimal S3)
        {
            PP = (high + close + low) / 3;
            R1 = 2 * PP - low;
            S1 = 2 * PP - high;
            // R1 - S1 simplifies to high - low, so R2 and S2 lie one full day's range above and
            // below the pivot.
            R2 = PP + (R1 - S1);
            S2 = PP - (R1 - S1);
            R3 = high + 2 * (PP - low);
            S3 = low - 2 * (high - PP);
        }
        #endregion

        #region IIndicator Members
        
        /// <summary>
        /// XmlIgnore keeps the Color struct out of XML; SerializedPPColor carries the value
        /// instead.
        /// </summary>
        [Category("Display")]
        [XmlIgnore]
        [DefaultValue(typeof(Color), "Red")]
        public Color PPColor
        {
            get { return ppColor; }
            set { ppColor = value; }
        }

        /// <summary>
        /// String form used for XML. It is converted in both directions with the standard Color
        /// TypeConverter and hidden from the property grid.
        /// </summary>
        [XmlElement("PPColor")]
        [Browsable(false)]
        public string SerializedPPColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(ppColor, typeof(string)) as string; }
            set { ppColor = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        [Category("Display")]
        [XmlIgnore]
        [DefaultValue(typeof(Color), "Blue")]
        public Color ResistanceColor
        {
            get { return resistanceColor; }
            set { resistanceColor = value; }
        }

        /// <summary>
        /// Same XML round trip as SerializedPPColor, applied to the three resistance lines.
        /// </summary>
        [XmlElement("ResistanceColor")]
        [Browsable(false)]
        public string SerializedResistanceColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(resistanceColor, typeof(string)) as string; }
            set { resistanceColor = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        [Category("Display")]
        [XmlIgnore]
        [DefaultValue(typeof(Color), "Green")]
        public Color SupportColor
        {
            get { return supportColor; }
            set { supportColor = value; }
        }

        /// <summary>
        /// Same XML round trip as SerializedPPColor, applied to the three support lines.
        /// </summary>
        [XmlElement("SupportColor")]
        [Browsable(false)]
        public string SerializedSupportColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(supportColor, typeof(string)) as string; }
            set { supportColor = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        /// <summary>
        /// One width for all seven lines. Setting it does not reset or recompute any values.
        /// </summary>
        [DefaultValue(1)]
        [Category("Display")]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        [Category("Display")]
        [DefaultValue(DashStyle.Solid)]
        public DashStyle DashStyle
        {
            get { return dashStyle; }
            set { dashStyle = value; }
        }

        /// <summary>
        /// Only the label changes; the computed levels are kept.
        /// </summary>
        [DefaultValue("PP")]
        [Category("Indicator")]
        public override string ShortName
        {
            get { return name; }
            set { name = value; }
        }

        [Browsable(false)]
        public override string LongName
        {
            get { return longName; }
        }

        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                if (name == baseName)
                    return baseName;
                else
                    return name;
            }
        }

        /// <summary>
        /// The base reset always runs. With onlyDisplay set to true, the levels and dates are kept.
        /// Otherwise all eight lists are emptied, so Compute starts again from index 0.
        /// </summary>
        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            if (onlyDisplay == true) return;

            ppValues.Clear();
            r1Values.Clear();
            r2Values.Clear();
            r3Values.Clear();
            s1Values.Clear();
            s2Values.Clear();
            s3Values.Clear();

            dates.Clear();
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool IsOverlay
        {
            // Pivot levels are price values, and this indicator returns true here, unlike RSI and
            // TSI.
            get { return true; }
        }
        #endregion
    }
}
