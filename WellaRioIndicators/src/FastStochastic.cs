/*
 * Computes a fast stochastic oscillator on the chart's base interval, or on the display interval
 * when the base interval is 0. %K places each bar's close within the high-low range of the bars
 * that GetLast returns for the current period. %D is a three-bar average of %K. Compute fills two
 * parallel lists one bar index at a time, SetupValuesList registers those lists as the plotted
 * series, and SetupDisplayElements draws one line for each. Changing Period calls Reset(false),
 * which empties both lists so every value is rebuilt with the new lookback.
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
    public class FastStochastic : IndicatorBase
    {
        const string baseName = "Fast STO";
        const string longName = "Fast STO - Fast Stochastic";
        /// <summary>
        /// Raw %K by bar index; pDValues holds %D for the same index, and Compute grows both lists
        /// together so they keep the same length.
        /// </summary>
        List<decimal> pKValues = new List<decimal>();
        List<decimal> pDValues = new List<decimal>();

        Color pkColor = Color.Red;
        Color pdColor = Color.Blue;

        int pkWidth = 1;
        int pdWidth = 1;

        int period = 14;

        string name = baseName;

        public FastStochastic() : base() { }

        protected override void SetupValuesList()
        {
            // The entries match valuesList by position: entry 0 plots pKValues and entry 1 plots
            // pDValues.
            indicatorValueList = new IndicatorValue[2] { new IndicatorValue() { Name = "Fast STO %K" }, new IndicatorValue() { Name = "%D" } };

            valuesList.Clear();
            valuesList.Add(pKValues);
            valuesList.Add(pDValues);
        }

        protected override void SetupDisplayElements()
        {
            // Clearing first stops repeated setup calls from stacking duplicate line graphs on the
            // same series.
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

            // Only an index equal to the current count adds a slot, so bars must be computed in
            // order. An earlier index is recomputed in place, and an index beyond the count would
            // fail on the indexers below.
            if (index == pKValues.Count)
            {
                // Only pKValues is checked, but both lists grow by the same fixed 100 slots, so
                // their capacities stay in step.
                if (pKValues.Count == pKValues.Capacity)
                {
                    pKValues.Capacity += 100;
                    pDValues.Capacity += 100;
                }

                pKValues.Add(0);
                pDValues.Add(0);
            }
            
            // An empty bar repeats the previous values, so both lines run flat across the gap. An
            // empty first bar keeps the zeros just added.
            if (bars[index].IsEmpty())
            {
                if (index == 0) return;

                pKValues[index] = pKValues[index - 1];
                pDValues[index] = pDValues[index - 1];
                return;
            }

            // The first bar has no history, so both lines start at the midpoint, 50.
            if (index == 0)
            {
                pKValues[index] = 50;
                pDValues[index] = 50;
                return;
            }

            // Before index 3 there are fewer than three %K values, so %D is the plain mean of all
            // of them. At index 2 it averages %K at 0, 1 and 2.
            if (index < 3)
            {
                List<Bar> shortList = bars.GetLast(index, period);
                decimal shortLow = shortList.Min(b => b.Low);
                decimal shortHi = shortList.Max(b => b.High);
                decimal shortK = shortHi == shortLow ? 0 : 100 * (bars[index].Close - shortLow) / (shortHi - shortLow);
                pKValues[index] = shortK;
                decimal shortD = SMA.Compute(pKValues.Take(index + 1).ToArray());
                pDValues[index] = shortD;
            }
            else
            {
                List<Bar> last = bars.GetLast(index, period);

                decimal lowLow = last.Min(b => b.Low);
                decimal hiHigh = last.Max(b => b.High);
                // Example: low 100, high 110 and close 105 give 100 * 5 / 10 = 50. When the high
                // equals the low, the result is 0 and no division takes place.
                decimal pK = hiHigh == lowLow ? 0 : 100 * (bars[index].Close - lowLow) / (hiHigh - lowLow);
                pKValues[index] = pK;

                // The arguments are the previous %D, the new %K, the %K from three bars back and
                // the length 3, so %D moves with the window without re-averaging it.
                decimal pD = SMA.Compute(pDValues[index - 1], pK, pKValues[index - 3], 3);
                pDValues[index] = pD;
            }
        }


        [XmlIgnore][DefaultValue(typeof(Color), "Red")][Category("Display")][DisplayName("%K Color")] 
        public Color PKColor
        {
            get { return pkColor; }
            set { pkColor = value; }
        }

        /// <summary>
        /// The Color property is excluded from XML, so this string is what is written under the
        /// element PKColor. It is produced by the Color TypeConverter and read back into pkColor
        /// the same way.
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

        /// <summary>
        /// The width and color setters only store the value and clear no computed data.
        /// </summary>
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
                // Every %K and %D depends on the lookback length, so all stored values are
                // discarded.
                period = value;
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
                // With the default name the period is appended, as in "Fast STO(14)". A custom
                // ShortName is shown unchanged.
                if (name == baseName)
                    return string.Format("{0}({1})", baseName, period);
                return name;
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            // A display-only reset keeps the computed lists; a full reset empties them for
            // recomputation.
            if (onlyDisplay) return;

            pKValues.Clear();
            pDValues.Clear();
        }

        [Browsable(false)]
        [XmlIgnore]
        public override bool IsOverlay { get { return false; } }
    }
}
