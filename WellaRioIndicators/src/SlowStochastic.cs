/*
 * Computes a slow stochastic oscillator in three stages. Raw %K places the close within the
 * high-low range of the bars that GetLast returns for Period. The %K line is then smoothed over a
 * fixed three bars, and %D averages that smoothed %K over SmoothPeriod bars. Compute keeps three
 * parallel lists per bar index, and SetupValuesList plots only the smoothed %K and %D. Changing
 * Period or SmoothPeriod calls Reset(false), which empties all lists so the next computation
 * starts from the first bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using WellaRio.Drawing;

namespace WellaRio.Indicators
{
    [Serializable]
    public class SlowStochastic : IndicatorBase
    {
        const string baseName = "Slow STO";
        const string longName = "Slow STO - Slow Stochastic";
        /// <summary>
        /// Raw %K, used only to feed the three-bar smoothing and never drawn.
        /// </summary>
        List<decimal> pKValues = new List<decimal>();
        List<decimal> pKMAValues = new List<decimal>();
        List<decimal> pDValues = new List<decimal>();

        Color pkColor = Color.Red;
        Color pdColor = Color.Blue;

        int pkWidth = 1;
        int pdWidth = 1;

        int period = 14;
        int smoothPeriod = 3;

        string name = baseName;

        public SlowStochastic() : base() { }

        protected override void SetupValuesList()
        {
            indicatorValueList = new IndicatorValue[2] { new IndicatorValue() { Name = "Slow STO %K" }, new IndicatorValue() { Name = "%D" } };

            valuesList.Clear();
            // The plotted %K line is the smoothed series, not the raw pKValues.
            valuesList.Add(pKMAValues);
            valuesList.Add(pDValues);
        }

        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();

            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, pkColor, pkWidth, DashStyle.Solid, axis));
            indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, pdColor, pdWidth, DashStyle.Solid, axis));
        }

        protected override void Compute(int index)
        {
            BarList bars = chart[BaseInterval == 0 ? DisplayInterval : BaseInterval];

            if (index < 0) return;
            if (index >= bars.Count) return;

            // Bars must be computed in index order. Only an index equal to the current count
            // appends new slots, and earlier indexes are overwritten.
            if (index == pKValues.Count)
            {
                // The three lists grow together by 100 slots whenever the raw list is full.
                if (pKValues.Count == pKValues.Capacity)
                {
                    pKValues.Capacity += 100;
                    pKMAValues.Capacity += 100;
                    pDValues.Capacity += 100;
                }

                pKValues.Add(0);
                pKMAValues.Add(0);
                pDValues.Add(0);
            }

            // Empty bars carry every value forward so the lines stay level across gaps. An empty
            // first bar keeps the zeros.
            if (bars[index].IsEmpty())
            {
                if (index == 0) return;

                pKValues[index] = pKValues[index - 1];
                pKMAValues[index] = pKMAValues[index - 1];
                pDValues[index] = pDValues[index - 1];
                return;
            }

            if (index == 0)
            {
                pKValues[index] = 50;
                pKMAValues[index] = 50;
                pDValues[index] = 50;
            }

            List<Bar> last = bars.GetLast(index, period);

            decimal lowLow = last.Min(b => b.Low);
            decimal hiHigh = last.Max(b => b.High);
            // Example: low 20, high 40 and close 35 give 100 * 15 / 20 = 75. When the high equals
            // the low, %K is 0.
            decimal pK = hiHigh == lowLow ? 0 : 100 * (bars[index].Close - lowLow) / (hiHigh - lowLow);
            pKValues[index] = pK;

            decimal pKMA = 0;
            // The %K smoothing always uses 3 bars, whatever SmoothPeriod is. Before index 3 it is
            // the mean of every raw %K so far. After that it is a running update from the previous
            // average, the new %K and the raw %K three bars back.
            if (index < 3) pKMA = SMA.Compute(pKValues.Take(index + 1).ToArray());
            else pKMA = SMA.Compute(pKMAValues[index - 1], pK, pKValues[index - 3], 3);

            pKMAValues[index] = pKMA;

            decimal pD = 0;
            // %D follows SmoothPeriod. With SmoothPeriod 5 at index 4, it is the mean of the
            // smoothed %K at 0 through 4. From index 5 it becomes a running update that drops the
            // smoothed value five bars back.
            if (index < smoothPeriod) pD = SMA.Compute(pKMAValues.Take(index + 1).ToArray());
            else pD = SMA.Compute(pDValues[index - 1], pKMA, pKMAValues[index - smoothPeriod], smoothPeriod);

            pDValues[index] = pD;
        }


        [XmlIgnore][Category("Display")][DefaultValue(typeof(Color), "Red")][DisplayName("%K Color")] 
        public Color PKColor
        {
            get { return pkColor; }
            set { pkColor = value; }
        }

        /// <summary>
        /// The element PKColor holds the %K color as a string, converted with the Color
        /// TypeConverter because the Color property is XML-ignored.
        /// </summary>
        [XmlElement("PKColor")][Browsable(false)]
        public string SerializedMacdColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(pkColor, typeof(string)) as string; }
            set { pkColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        [XmlIgnore][Category("Display")][DefaultValue(typeof(Color), "Blue")][DisplayName("%D Color")] 
        public Color PDColor
        {
            get { return pdColor; }
            set { pdColor = value; }
        }

        [XmlElement("PDColor")][Browsable(false)]
        public string SerializedSignalColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(pdColor, typeof(string)) as string; }
            set { pdColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        [Category("Display")][DisplayName("%K Width")][DefaultValue(1)]
        public int PKWidth
        {
            get { return pkWidth; }
            set { pkWidth = value; }
        }

        [Category("Display")][DisplayName("%D Width")][DefaultValue(1)]
        public int PDWidth
        {
            get { return pdWidth; }
            set { pdWidth = value; }
        }

        [Category("Settings")][DefaultValue(14)]
        public int Period
        {
            get { return period; }
            set
            {
                period = value;
                Reset(false);
            }
        }

        /// <summary>
        /// Here SmoothPeriod affects only %D, but a change still clears every list.
        /// </summary>
        [Category("Settings")][DefaultValue(3)]
        public int SmoothPeriod
        {
            get { return smoothPeriod; }
            set
            {
                smoothPeriod = value;
                Reset(false);
            }
        }

        [Category("Indicator")][DefaultValue(baseName)]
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
                // The default label shows only the lookback, as in "Slow STO(14)".
                if (name == baseName)
                    return string.Format("{0}({1})", baseName, period);
                return name;
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            // A display-only reset keeps the computed values; otherwise all three lists are
            // emptied.
            if (onlyDisplay) return;

            pKValues.Clear();
            pKMAValues.Clear();
            pDValues.Clear();
        }

        [Browsable(false)]
        [XmlIgnore]
        public override bool IsOverlay { get { return false; } }
    }
}
