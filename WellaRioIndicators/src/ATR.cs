/*
 * Computes the Average True Range for each base-interval bar and provides static true-range
 * helpers that ADX reuses. Compute writes into a single plotted list. Each call depends on the
 * value already stored for the previous index, so bars must be computed in ascending order from
 * zero. The plotted series uses a fixed weight of 14. The static Compute takes its period from the
 * caller and smooths with EMA.Compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using WellaRio.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    [Serializable]
    public class ATR : IndicatorBase
    {
        private const string baseName = "ATR";
        private const string longName = "ATR - Average True Range";

        private List<decimal> values = new List<decimal>();
        private Color color = Color.Red;
        private int width = 1;
        private string name = baseName;

        protected override void SetupValuesList()
        {
            indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName } };
            valuesList.Clear();
            valuesList.Add(values);
        }
        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, color, width, DashStyle.Solid, axis));
        }
        protected override void Compute(int index)
        {
            BarList baseBarList = chart[(BaseInterval == 0) ? DisplayInterval : BaseInterval];

            if (index < 0)
                return;
            if (index >= baseBarList.Count)
                return;

            // A new bar opens
            if (index == values.Count)
            {
                // Capacity grows in fixed steps of 100.
                if (values.Count == values.Capacity)
                    values.Capacity += 100;
                values.Add(0);
            }

            // An empty first bar stays at zero.
            if (baseBarList[index].IsEmpty() && index == 0)
                return;

            if (index != 0)
            {
                // If this bar or the one before it is empty, the previous ATR is carried forward.
                if (baseBarList[index].IsEmpty() || baseBarList[index - 1].IsEmpty())
                {
                    values[index] = values[index - 1];
                    return;
                }
            }

            if (index == 0)
            {
                // The first bar has no previous close. Passing 0 makes ComputeTR fall back to high
                // minus low.
                decimal TR = ComputeTR(0, baseBarList[index].High, baseBarList[index].Low);
                values[index] = TR;
            }
            else
            {
                decimal TR = ComputeTR(baseBarList[index - 1].Close, baseBarList[index].High, baseBarList[index].Low);

                // Example: previous ATR 2 and TR 3.4 give (26 + 3.4) / 14 = 2.1. The 13 and 14 are
                // fixed and do not follow any period setting.
                decimal val = (13 * values[index - 1] + TR) / 14; // RMA (Wilder's Moving Average)
                values[index] = val;
            }
        }

        /// <summary>
        /// True range spans from the lower of low and previous close to the higher of high and
        /// previous close. A previous close of zero or below is replaced with the high, which
        /// reduces the result to high - low. Example: high 10, low 8, previous close 7 gives 10 - 7
        /// = 3. The same bar with previous close 0 gives 10 - 8 = 2.
        /// </summary>
        public static decimal ComputeTR(decimal lastClose, decimal high, decimal low)
        {
            if (lastClose <= 0)
                lastClose = high;
            decimal TR = Math.Max(high, lastClose) - Math.Min(low, lastClose);
            return TR;
        }

        /// <summary>
        /// Smoothed true range for callers that keep their own running value, such as ADX.
        /// Smoothing is EMA.Compute with the caller's period, unlike the fixed 14-weight average in
        /// the instance Compute.
        /// </summary>
        public static decimal Compute(decimal lastATR, decimal lastClose, decimal high, decimal low, int period)
        {
            return EMA.Compute(lastATR, ComputeTR(lastClose, high, low), period);
        }

        [Category("Display")]
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        [XmlIgnore]
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// String form of the line color for XML, converted with the Color TypeConverter because
        /// the Color property itself is XmlIgnore.
        /// </summary>
        [Browsable(false)]
        [XmlElement("Color")]
        public string SerializedColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(color, typeof(string));
            }
            set
            {
                color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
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
                if (name == baseName)
                    return baseName;
                else
                    return name;
            }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public override bool IsOverlay
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A full reset also empties the computed values. A display-only reset keeps them.
        /// </summary>
        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;

            values.Clear();
        }
    }
}
