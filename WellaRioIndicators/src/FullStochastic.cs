/*
 * Computes a full stochastic oscillator in three stages. Raw %K places the close within the
 * high-low range of the bars that GetLast returns for Period. A smoothed %K averages raw %K over
 * SmoothPeriod bars, and %D averages the smoothed %K over SmoothPeriod bars again. Compute keeps
 * three parallel lists in step for each bar index, but only the smoothed %K and %D are registered
 * as plotted series. Changing Period or SmoothPeriod calls Reset(false), which empties all three
 * lists so they are rebuilt from the first bar.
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
    public class FullStochastic : IndicatorBase
    {
        const string baseName = "Full STO";
        const string longName = "Full STO - Full Stochastic";
        /// <summary>
        /// Raw %K, kept only as input to the smoothing stage and never plotted. pKMAValues holds
        /// the smoothed %K and pDValues holds %D.
        /// </summary>
        List<decimal> pKValues = new List<decimal>();
        List<decimal> pKMAValues = new List<decimal>();
        List<decimal> pDValues = new List<decimal>();

        Color pkColor = Color.Red;
        Color pdColor = Color.Blue;

        int pkWidth= 1;
        int pdWidth = 1;

        int period = 14;
        int smoothPeriod = 3;

        string name = baseName;

        public FullStochastic() : base() { }
     
        protected override void SetupValuesList()
        {
            indicatorValueList = new IndicatorValue[2] { new IndicatorValue() { Name = "Full STO %K" }, new IndicatorValue() { Name = "%D" } };

            valuesList.Clear();
            // The first plotted series is the smoothed %K, not the raw pKValues.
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

            // Bars must arrive in index order. Only an index equal to the current count appends a
            // slot to each list; an earlier index is overwritten in place.
            if (index == pKValues.Count)
            {
                // All three lists grow by a fixed 100 slots whenever the raw %K list is full, so
                // they stay the same size.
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
       
            // An empty bar copies all three previous values forward. An empty first bar leaves the
            // appended zeros.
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
            List<Bar> last= bars.GetLast(index, period);
            decimal lowLow = last.Min(b => b.Low);
            decimal hiHigh = last.Max(b => b.High);
            // Example: low 20, high 40 and close 30 give 100 * 10 / 20 = 50. A flat range, where
            // the high equals the low, gives 0 instead of dividing by zero.
            decimal pK = hiHigh == lowLow ? 0 : 100 * (bars[index].Close - lowLow) / (hiHigh - lowLow);
            pKValues[index] = pK;

            decimal pKMA= 0;
            decimal pD = 0;
            // Until smoothPeriod values exist, both averages use every value so far. With
            // smoothPeriod 3 at index 1, the smoothed %K is the mean of raw %K at 0 and 1, and %D
            // is the mean of the smoothed %K at 0 and 1.
            if (index < smoothPeriod)
            {
                pKMA= SMA.Compute(pKValues.Take(index + 1).ToArray());
                pKMAValues[index]= pKMA;
                pD = SMA.Compute(pKMAValues.Take(index + 1).ToArray());
            }
            else
            {
                // Both stages use a running update. Each is given the previous average, the newest
                // input, the input smoothPeriod bars back and the length. %D is fed the smoothed
                // %K just computed.
                pKMA= SMA.Compute(pKMAValues[index - 1], pK, pKValues[index - smoothPeriod], smoothPeriod);
                pKMAValues[index] = pKMA;
                pD = SMA.Compute(pDValues[index - 1], pKMA, pKMAValues[index - smoothPeriod], smoothPeriod);
            }

            pDValues[index] = pD;
        }
         

        [XmlIgnore][DefaultValue(typeof(Color), "Red")][Category("Display")][DisplayName("%K Color")] 
        public Color PKColor
        {
            get { return pkColor; }
            set { pkColor = value; }
        }

        /// <summary>
        /// Colors are stored in XML as strings through the Color TypeConverter under the element
        /// PKColor. The Color property itself is XML-ignored.
        /// </summary>
        [XmlElement("PKColor")][Browsable(false)]
        public string SerializedMacdColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(pkColor, typeof(string)) as string; }
            set { pkColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        [XmlIgnore][DefaultValue(typeof(Color), "Blue")][Category("Display")][DisplayName("%D Color")] 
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
            // A new lookback invalidates every stored stage, so all three lists are cleared.
            set
            {
                period = value;
                Reset(false);
            }
        }

        /// <summary>
        /// SmoothPeriod sets the length of both smoothing stages, so changing it also clears all
        /// data.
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
                // Only the lookback appears in the default label, as in "Full STO(14)", not the
                // smoothing length.
                if (name == baseName)
                    return string.Format("{0}({1})", baseName, period);
                return name;
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            // A display-only reset keeps all three computed lists.
            if (onlyDisplay) return;

            pKValues.Clear();
            pKMAValues.Clear();
            pDValues.Clear();
       }

        [Browsable(false)]
        [XmlIgnore]
        public override bool IsOverlay{get{return false;}}
    }
}
