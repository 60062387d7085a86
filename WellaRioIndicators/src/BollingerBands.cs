/*
 * Computes Bollinger Bands on the closes of the base-interval bars. The middle line is a simple
 * moving average, and the upper and lower bands sit a multiple of the standard deviation of closes
 * away from it. IndicatorBase calls Compute for each index in ascending order. Before Period1 bars
 * exist, the middle value averages all closes so far; afterwards it is updated from the previous
 * middle value. Period1 sets the window length and Period2 the band multiplier, and changing
 * either triggers a full reset and recomputation. The bands are in the same price units as the
 * closes, and the indicator reports itself as an overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml.Serialization;
using WellaRio.Drawing;

namespace WellaRio.Indicators
{
    [Serializable]
    public class BollingerBands : IndicatorBase
    {
        private const string baseName = "BB";
        private const string longName = "BB - Bollinger Bands";

        /// <summary>
        /// Parallel per-bar series for the middle, upper and lower bands, kept at equal length by
        /// Compute.
        /// </summary>
        private List<decimal> middleBandValues = new List<decimal>();
        private List<decimal> upperBandValues = new List<decimal>();
        private List<decimal> lowerBandValues = new List<decimal>();
        private Color upperBandColor = Color.Red;
        private Color lowerBandColor = Color.Green;
        private Color middleBandColor = Color.Blue;
        private int upperBandWidth = 1;
        private int lowerBandWidth = 1;
        private int middleBandWidth = 1;
        /// <summary>
        /// period1 is the window length; period2 is the whole-number multiplier applied to the
        /// standard deviation.
        /// </summary>
        private int period1 = 20;
        private int period2 = 2;
        private string name = baseName;

        protected override void SetupValuesList()
        {
            // All three entries share one display name. Their position (middle, then upper, then
            // lower) is what pairs each one with valuesList below.
            indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = "Bollinger band" }, 
                                                        new IndicatorValue() { Name = "Bollinger band" }, 
                                                        new IndicatorValue() { Name = "Bollinger band" } };
            valuesList.Clear();
            valuesList.Add(middleBandValues);
            valuesList.Add(upperBandValues);
            valuesList.Add(lowerBandValues);
        }
        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();
            indicatorValueList[2].Elements.Clear();

            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, middleBandColor, middleBandWidth, DashStyle.Solid, axis));
            indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, upperBandColor, upperBandWidth, DashStyle.Solid, axis));
            indicatorValueList[2].Elements.Add(new LineGraph(indicatorValueList[2].Values, lowerBandColor, lowerBandWidth, DashStyle.Solid, axis));
        }
        protected override void Compute(int index)
        {
            BarList baseBarList = chart[(BaseInterval == 0) ? DisplayInterval : BaseInterval];

            if (index < 0)
                return;
            if (index >= baseBarList.Count)
                return;

            // A new bar opens
            if (index == middleBandValues.Count)
            {
                // All three lists are grown together in steps of 100 slots.
                if (middleBandValues.Count == middleBandValues.Capacity)
                {
                    middleBandValues.Capacity += 100;
                    upperBandValues.Capacity += 100;
                    lowerBandValues.Capacity += 100;
                }
                middleBandValues.Add(0);
                upperBandValues.Add(0);
                lowerBandValues.Add(0);
            }

            // An empty bar copies the previous bar's three band values. An empty first bar stays
            // at zero.
            if (baseBarList[index].IsEmpty())
            {
                if (index == 0)
                    return;
                middleBandValues[index] = middleBandValues[index - 1];
                upperBandValues[index] = upperBandValues[index - 1];
                lowerBandValues[index] = lowerBandValues[index - 1];
                return;
            }

            // A single close has no spread, so all three bands start at that close.
            if (index == 0)
            {
                middleBandValues[0] = baseBarList[0].Close;
                upperBandValues[0] = baseBarList[0].Close;
                lowerBandValues[0] = baseBarList[0].Close;
                return;
            }

            // During warm-up, until Period1 closes exist, the middle value averages closes
            // 0..index. Example: index 3 with Period1 20 averages four closes, and StdDev then
            // uses closes 0..2.
            if (index < Period1)
            {
                decimal middleValue = SMA.Compute(baseBarList.Select(b => b.Close).Take(index + 1).ToArray());
                middleBandValues[index] = middleValue;

                decimal stddev = StdDev(index);

                // Example: middle 100, deviation 1.5 and Period2 2 give an upper band of 103 and a
                // lower band of 97.
                decimal upperValue = middleValue + Period2 * stddev;
                upperBandValues[index] = upperValue;

                decimal lowerValue = middleValue - Period2 * stddev;
                lowerBandValues[index] = lowerValue;
            }
            else
            {
                // Once the window is full, the middle value is derived from the previous middle
                // value, the close entering the window and the close Period1 bars back, rather
                // than re-summing the whole window.
                decimal middleValue = SMA.Compute(middleBandValues[index - 1], baseBarList[index].Close, baseBarList[index - Period1].Close, Period1);
                middleBandValues[index] = middleValue;

                decimal stddev = StdDev(index);

                decimal upperValue = middleValue + Period2 * stddev;
                upperBandValues[index] = upperValue;

                decimal lowerValue = middleValue - Period2 * stddev;
                lowerBandValues[index] = lowerValue;
            }
        }

        /// <summary>
        /// Population standard deviation (dividing by the count, not count - 1) of the closes at
        /// positions start..index-1, where start = max(0, index - Period1). Example: index 25 and
        /// Period1 20 give start 5 and closes 5..24. Returns 0 for an empty window, which occurs
        /// only at index 0.
        /// </summary>
        private decimal StdDev(int index)
        {
            int start = Math.Max(0, index - Period1);
            if (start == index)
                return 0;

            // Skip and Take enumerate the bar list from its start on every call, so the cost grows
            // with index.
            List<decimal> values = chart[(BaseInterval == 0) ? DisplayInterval : BaseInterval].Select(b => b.Close).Skip(start).Take(index - start).ToList();

            decimal numerator = 0;
            values.ForEach(v => numerator += v);

            decimal mean = numerator / values.Count;

            numerator = 0;
            values.ForEach(v => numerator += (v - mean) * (v - mean));

            // The square root is taken in double precision and cast back to decimal.
            decimal value = (decimal)Math.Sqrt((double)(numerator / values.Count));

            return value;
        }

        [Category("Display")]
        [XmlIgnore]
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        public Color UpperBandColor
        {
            get
            {
                return upperBandColor;
            }
            set
            {
                upperBandColor = value;
            }
        }

        [Browsable(false)]
        [XmlElement("UpperBandColor")]
        public string SerializedUpperBandColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(upperBandColor, typeof(string));
            }
            set
            {
                upperBandColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [XmlIgnore]
        [DefaultValue(typeof(System.Drawing.Color), "Green")]
        public Color LowerBandColor
        {
            get
            {
                return lowerBandColor;
            }
            set
            {
                lowerBandColor = value;
            }
        }

        [Browsable(false)]
        [XmlElement("LowerBandColor")]
        public string SerializedLowerBandColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(lowerBandColor, typeof(string));
            }
            set
            {
                lowerBandColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        [XmlIgnore]
        public Color MiddleBandColor
        {
            get
            {
                return middleBandColor;
            }
            set
            {
                middleBandColor = value;
            }
        }

        [Browsable(false)]
        [XmlElement("MiddleBandColor")]
        public string SerializedMiddleBandColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(middleBandColor, typeof(string));
            }
            set
            {
                middleBandColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int UpperBandWidth
        {
            get
            {
                return upperBandWidth;
            }
            set
            {
                upperBandWidth = value;
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int LowerBandWidth
        {
            get
            {
                return lowerBandWidth;
            }
            set
            {
                lowerBandWidth = value;
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int MiddleBandWidth
        {
            get
            {
                return middleBandWidth;
            }
            set
            {
                middleBandWidth = value;
            }
        }

        [Category("Settings")]
        [DefaultValue(20)]
        public int Period1
        {
            get
            {
                return period1;
            }
            set
            {
                period1 = value;
                // Changing the window invalidates every stored band, so the series is rebuilt from
                // bar zero on the next refresh.
                Reset(false);
            }
        }

        [Category("Settings")]
        [DefaultValue(2)]
        public int Period2
        {
            get
            {
                return period2;
            }
            set
            {
                period2 = value;
                Reset(false);
            }
        }

        [Category("Indicator")]
        [DefaultValue(baseName)]
        public override string ShortName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [Browsable(false)]
        public override string LongName
        {
            get
            {
                return longName;
            }
        }

        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                // The default name shows both settings, e.g. BB(20,2).
                if (name == baseName)
                    return String.Format("{0}({1},{2})", baseName, period1, period2);
                else
                    return name;
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            // A full reset also empties the three band lists after base.Reset has re-registered
            // them. A display-only reset keeps them.
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;

            middleBandValues.Clear();
            upperBandValues.Clear();
            lowerBandValues.Clear();
        }

        [Browsable(false)]
        [XmlIgnore()]
        public override bool IsOverlay
        {
            get
            {
                return true;
            }
        }

    }
}
