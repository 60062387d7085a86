/*
 * Computes a simple moving average of bar closes, one value per bar, and draws it as a line. Until
 * index reaches Period the value is the plain average of all closes so far. After that, each value
 * is updated from the previous one by adding the new close and dropping the one that left the
 * window. Changing Period clears the values through Reset.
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
    public class SMA : IndicatorBase
    {
        private const string baseName = "SMA";
        private const string longName = "SMA - Simple Moving Avarage";
        #region FIELDS
        private List<decimal> values = new List<decimal>();
        private Color color = Color.Red;
        private int width = 1;
        private DashStyle dashStyle = DashStyle.Solid;
        private int period = 9;

        private string name = "SMA";
        #endregion

        public SMA() { }
        protected override void SetupValuesList()
        {
            indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName } };
            valuesList.Clear();
            valuesList.Add(values);
        }
        protected override void SetupDisplayElements()
        {
            // first clear the list
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[0].Elements.Add( new LineGraph(indicatorValueList[0].Values, color, width, dashStyle, axis));
        }
        /// <summary>
        /// Bars come from BaseInterval, or from DisplayInterval when BaseInterval is 0.
        /// </summary>
        protected override void Compute(int index)
        {
            BarList barList = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

            if (index < 0)
            {
                return;
            }

            if (index >= barList.Count)
            {
                return;
            }

            // A slot is appended only when index equals Count, so indexes must arrive in ascending
            // order. Capacity grows in steps of 100.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                {
                    values.Capacity += 100;
                }
                values.Add(0);
            }

            // An empty bar repeats the previous average. An empty first bar leaves the 0
            // placeholder.
            if (barList[index].IsEmpty() == true)
            {
                if (index == 0)
                {
                    return;
                }

                values[index] = values[index - 1];
                return;
            }
            if (index == 0)
            {
                values[index] = barList[0].Close;
                return;
            }
            // Below Period the window is shorter than Period. With Period 9 and index 4, the five
            // closes at indexes 0 through 4 are averaged.
            if (index < Period)
            {
                // we are still early on in the list, lets compute over all values, (from 0 to index)
                values[index] = Compute(barList.Select(b => b.Close).Take(index + 1).ToArray());
                return;
            }
            // From index Period on, the window covers the last Period closes, so the close at
            // index − Period drops out.
            values[index] = Compute(values[index-1],barList[index].Close, barList[index - Period].Close,Period);

            
        }

        public static decimal Compute(decimal[] values)
        {
            return values.Average();
        }
        /// <summary>
        /// Rolling update: with period 3, lastAvg 10, a new close of 13 and an outgoing close of 7,
        /// the result is 10 − 7/3 + 13/3 = 12.
        /// </summary>
        public static decimal Compute(decimal lastAvg, decimal value, decimal valueBeforePeriod, int period)
        {
            return lastAvg - valueBeforePeriod / period + value / period;
        }
        // public

        [Category("Display"),XmlIgnore]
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
        /// Color is XmlIgnore, so this string form carries it in XML through the Color type
        /// converter.
        /// </summary>
        [XmlElement("Color"),Browsable(false)]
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
        [DefaultValue(typeof(DashStyle), "Solid"), Category("Display")]
        public DashStyle DashStyle
        {
            get { return dashStyle; }
            set {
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
            // The default name shows the period, e.g. SMA(9). A changed ShortName is shown as it
            // is.
            get { return (name != baseName ? name : string.Format("{0}({1})",baseName,period)); }
        }

        public override void Reset(bool onlyDisplay)
        {
            // The computed values are cleared unless only the display is being reset.
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;
            values.Clear();
        }
        [Browsable(false), XmlIgnore]
        public override bool IsOverlay
        {
            get { return true; }
        }
    }
}
