/*
 * Computes an exponential moving average of bar closes, one value per bar, and draws it as a
 * single line. Compute(int) picks the bar list, appends a slot when the index reaches the end, and
 * fills it from the previous average through the static Compute, which MACD also calls. Changing
 * Period clears the stored values through Reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Linq;
using WellaRio.Drawing;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    [Serializable]
    public class EMA : IndicatorBase
    {

        private const string baseName = "EMA";
        private const string longName = "EMA - Exponential Moving Avarage";
        #region FIELDS
        /// <summary>
        /// One average per bar index. Slot i is built from slot i-1, so slots must be filled in
        /// ascending order.
        /// </summary>
        private List<decimal> values = new List<decimal>();
        private Color color = Color.Red;
        private int width = 1;
        private DashStyle dashStyle = DashStyle.Solid;
        private int period = 9;

        private string name = "EMA";
        #endregion
        /// <summary>
        /// Smoothing factors keyed by period. The dictionary is static, so every EMA instance and
        /// every caller of the static Compute share one entry per period.
        /// </summary>
        private static Dictionary<int, decimal> alfaValues = new Dictionary<int, decimal>();

        public EMA() { }
        protected override void SetupValuesList()
        {
            // Builds a single named series, and values is the only entry added to valuesList.
            indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName } };
            valuesList.Clear();
            valuesList.Add(values);
        }
        protected override void SetupDisplayElements()
        {
            // first clear the list
            indicatorValueList[0].Elements.Clear();
            // Clearing first keeps a repeated setup from adding a second line to the same series.
            indicatorValueList[0].Elements.Add( new LineGraph(indicatorValueList[0].Values, color, width, dashStyle,axis));
        }
        protected override void Compute(int index)
        {
            // Bars come from BaseInterval, or from DisplayInterval when BaseInterval is 0.
            BarList barList = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

            if (index < 0)
            {
                return;
            }

            if (index >= barList.Count)
            {
                return;
            }

            // A slot is appended only when index equals Count, so indexes must arrive as 0, 1, 2
            // and so on; a larger index finds no slot. Capacity grows in steps of 100.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                {
                    values.Capacity += 100;
                }
                values.Add(0);
            }

            // An empty bar repeats the previous average. At index 0 there is no previous average,
            // so the slot keeps its 0 placeholder.
            if (barList[index].IsEmpty() == true)
            {
                if (index == 0)
                {
                    return;
                }

                values[index] = values[index - 1];
                return;
            }
            // The first real bar seeds the average with its own close.
            if (index == 0)
            {
                values[index] = barList[0].Close;
                return;
            }
            values[index] = Compute(values[index - 1],barList[index].Close, Period);
        }
        /// <summary>
        /// Moves lastAvg toward value by alfa = 2 / (period + 1), which is computed once per period
        /// and then cached. For example, period 9 gives alfa 0.2, so lastAvg 10 and value 15 give
        /// 10 + 0.2 × 5 = 11.
        /// </summary>
        public static decimal Compute(decimal lastAvg, decimal value, int period)
        {
            decimal alfa;
            if (alfaValues.ContainsKey(period))
            {
                alfa = alfaValues[period];
            }
            else
            {
                alfa = 2m / (period + 1);
                alfaValues[period] = alfa;
            }
            return lastAvg + alfa * (value - lastAvg);
        }
        // public
        [Category("Display"), XmlIgnore]
        [DefaultValue(typeof(Color), "Red")]
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Color is XmlIgnore, so this property carries it in XML under the element Color. It
        /// converts the color to a string with the Color type converter and parses that string back
        /// on load.
        /// </summary>
        [XmlElement("Color"), Browsable(false)]
        public string SerializedColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(color, typeof(string)) as string; }
            set { color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }
        [DefaultValue(1), Category("Display")]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        [DefaultValue(typeof(DashStyle), "Solid")]
        [Category("Display")]
        public DashStyle DashStyle
        {
            get { return dashStyle; }
            set
            {
                dashStyle = value;
            }
        }
        [DefaultValue(9)]
        [Category("Settings")]
        public int Period
        {
            get { return period; }
            set
            {
                period = value;
                // Every stored average depends on the period, so the values are cleared and
                // computation restarts at index 0.
                Reset(false);
            }
        }

        [DefaultValue(baseName)]
        [Category("Indicator")]
        public override string ShortName
        {
            get { return name; }
            set
            {
                name = value;
            }
        }
        [Browsable(false)]
        public override string LongName
        {
            get { return longName; }
        }
        [Browsable(false)]
        public override string DisplayName
        {
            // With the default name this shows the period, e.g. EMA(9). A changed ShortName is
            // shown as it is.
            get { return (name != baseName ? name : string.Format("{0}({1})",baseName,period)); }
        }

        public override void Reset(bool onlyDisplay)
        {
            // The base reset runs first. With onlyDisplay the computed values are kept; otherwise
            // they are cleared.
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;
            values.Clear();
        }
        [XmlIgnore, Browsable(false)]
        public override bool IsOverlay
        {
            get { return true; }
        }
    }
}
