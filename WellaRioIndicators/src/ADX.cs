/*
 * Computes the Average Directional Movement Index bar by bar over the chart's base-interval bars,
 * together with the +DI and -DI lines, and hands them to IndicatorBase for plotting.
 * IndicatorBase.Refresh calls Compute for each index in ascending order. Each step reads the
 * previous bar's smoothed +DM, -DM, true range and ADX from six parallel lists that grow together.
 * Only the ADX, +DI and -DI lists are registered in valuesList; the DM and TR lists hold internal
 * smoothing state. Changing Period, the chart or the time frame calls Reset(false), which empties
 * all six lists so the series is rebuilt from bar zero.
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
    public class ADX : IndicatorBase
    {
        private const string baseName = "ADX";
        private const string longName = "ADX - Average Directional Movement Index";

        /// <summary>
        /// Six parallel per-bar series, indexed by base bar position. Compute keeps their counts
        /// equal, which lets the single Count check on adxValues stand for all of them.
        /// </summary>
        private List<decimal> adxValues = new List<decimal>();
        private List<decimal> plusDMValues = new List<decimal>();
        private List<decimal> minusDMValues = new List<decimal>();
        private List<decimal> trValues = new List<decimal>();
        private List<decimal> plusDIValues = new List<decimal>();
        private List<decimal> minusDIValues = new List<decimal>();
        private Color adxColor = Color.Red;
        private Color plusDIColor = Color.Blue;
        private Color minusDIColor = Color.Green;
        private int adxwidth = 1;
        private int plusDIWidth = 1;
        private int minusDIWidth = 1;
        /// <summary>
        /// Smoothing length passed to EMA.Compute for +DM, -DM, true range and ADX alike.
        /// </summary>
        private int period = 9;
        private string name = baseName;

        protected override void SetupValuesList()
        {
            // The order here must match valuesList below. IndicatorBase copies valuesList[k] into
            // indicatorValueList[k], so ADX, +DI and -DI pair up by position.
            indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName }, 
                                                        new IndicatorValue() { Name = "+DI" }, 
                                                        new IndicatorValue() { Name = "-DI" } };
            valuesList.Clear();
            valuesList.Add(adxValues);
            valuesList.Add(plusDIValues);
            valuesList.Add(minusDIValues);
        }
        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();
            indicatorValueList[2].Elements.Clear();

            // Builds one line per series, each bound to that IndicatorValue's point list. Refresh
            // fills that list through SynchronizeValueList before calling this.
            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, adxColor, adxwidth, DashStyle.Solid, axis));
            indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, plusDIColor, plusDIWidth, DashStyle.Solid, axis));
            indicatorValueList[2].Elements.Add(new LineGraph(indicatorValueList[2].Values, minusDIColor, minusDIWidth, DashStyle.Solid, axis));
        }
        protected override void Compute(int index)
        {
            BarList baseBarList = chart[(BaseInterval == 0) ? DisplayInterval : BaseInterval];

            if (index < 0)
                return;
            if (index >= baseBarList.Count)
                return;

            // A new bar opens
            if (index == adxValues.Count)
            {
                // Capacity is raised by a fixed 100 slots on all six lists at once, so they
                // reallocate together rather than on individual Adds.
                if (adxValues.Count == adxValues.Capacity)
                {
                    adxValues.Capacity += 100;
                    plusDMValues.Capacity += 100;
                    minusDMValues.Capacity += 100;
                    trValues.Capacity += 100;
                    plusDIValues.Capacity += 100;
                    minusDIValues.Capacity += 100;
                }
                // A zero slot is appended only when index equals the current count. A call for an
                // existing index, such as the still-forming last bar, overwrites its slot instead.
                adxValues.Add(0);
                plusDMValues.Add(0);
                minusDMValues.Add(0);
                trValues.Add(0);
                plusDIValues.Add(0);
                minusDIValues.Add(0);
            }

            // An empty first bar leaves all six values at zero.
            if (baseBarList[index].IsEmpty() && index == 0)
                return;

            if (index != 0)
            {
                // An empty bar, or one right after an empty bar, has no usable pair of bars to
                // compare. The previous bar's six values are carried forward unchanged.
                if (baseBarList[index].IsEmpty() || baseBarList[index - 1].IsEmpty())
                {
                    adxValues[index] = adxValues[index - 1];
                    plusDMValues[index] = plusDMValues[index - 1];
                    minusDMValues[index] = minusDMValues[index - 1];
                    trValues[index] = trValues[index - 1];
                    plusDIValues[index] = plusDIValues[index - 1];
                    minusDIValues[index] = minusDIValues[index - 1];
                    return;
                }
            }

            // Bar zero is never computed here. All its values stay zero and become the starting
            // point for the smoothing below.
            if (index != 0)
            {
                // Raw +DM is today's high minus yesterday's high, and raw -DM is yesterday's low
                // minus today's low. Each is clipped at zero on its own, without comparing the
                // two, and then smoothed against the previous bar's value. Example: highs 10 then
                // 11 and lows 9 then 8.5 give raw +DM 1 and raw -DM 0.5.
                decimal plusDM = EMA.Compute(plusDMValues[index - 1], Math.Max(baseBarList[index].High - baseBarList[index - 1].High, 0), Period); 
                decimal minusDM = EMA.Compute(minusDMValues[index - 1], Math.Max(baseBarList[index - 1].Low - baseBarList[index].Low, 0), Period);

                plusDMValues[index] = plusDM;
                minusDMValues[index] = minusDM;

                // True range takes the previous close into account, so gaps count. ATR.Compute
                // smooths it with the same Period.
                decimal tr = ATR.Compute(trValues[index - 1], baseBarList[index - 1].Close, baseBarList[index].High, baseBarList[index].Low, Period);

                trValues[index] = tr;

                // DI is the smoothed DM as a percentage of the smoothed true range. A zero range
                // yields 0 rather than a division by zero. Example: +DM 0.5 over TR 2 gives +DI
                // 25.
                decimal plusDI = (tr != 0) ? 100 * plusDM / tr : 0;
                plusDIValues[index] = plusDI;

                decimal minusDI = (tr != 0) ? 100 * minusDM / tr : 0;
                minusDIValues[index] = minusDI;

                // DX is the gap between the two DI lines relative to their sum, and ADX is DX
                // smoothed with Period. Example: +DI 25 and -DI 15 give DX = 100 * 10 / 40 = 25.
                // Both DI values at zero give DX 0.
                decimal dx = (plusDI + minusDI != 0) ? 100 * Math.Abs(plusDI - minusDI) / (plusDI + minusDI) : 0;
                decimal adx = EMA.Compute(adxValues[index - 1], dx, Period);
                adxValues[index] = adx;
            }
        }

        [Category("Display")]
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        [XmlIgnore]
        public Color AdxColor
        {
            get
            {
                return adxColor;
            }
            set
            {
                adxColor = value;
            }
        }

        /// <summary>
        /// AdxColor is marked XmlIgnore, so XML round-trips the color through this string using the
        /// Color TypeConverter. The property is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        [XmlElement("AdxColor")]
        public string SerializedAdxColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(adxColor, typeof(string));
            }
            set
            {
                adxColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        [XmlIgnore]
        public Color PlusDIColor
        {
            get
            {
                return plusDIColor;
            }
            set
            {
                plusDIColor = value;
            }
        }

        [Browsable(false)]
        [XmlElement("PlusDIColor")]
        public string SerializedPlusDIColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(plusDIColor, typeof(string));
            }
            set
            {
                plusDIColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [DefaultValue(typeof(System.Drawing.Color), "Green")]
        [XmlIgnore]
        public Color MinusDIColor
        {
            get
            {
                return minusDIColor;
            }
            set
            {
                minusDIColor = value;
            }
        }

        [Browsable(false)]
        [XmlElement("MinusDIColor")]
        public string SerializedMinusDIColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(minusDIColor, typeof(string));
            }
            set
            {
                minusDIColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int Adxwidth
        {
            get
            {
                return adxwidth;
            }
            set
            {
                adxwidth = value;
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int PlusDIWidth
        {
            get
            {
                return plusDIWidth;
            }
            set
            {
                plusDIWidth = value;
            }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int MinusDIWidth
        {
            get
            {
                return minusDIWidth;
            }
            set
            {
                minusDIWidth = value;
            }
        }

        [Category("Settings")]
        [DefaultValue(9)]
        public int Period
        {
            get
            {
                return period;
            }
            set
            {
                period = value;
                // A new period invalidates every smoothed value. The full reset makes the next
                // refresh recompute from bar zero.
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
                // With the default short name the period is appended, e.g. ADX(9). A user-set name
                // is shown as it is.
                if (name == baseName)
                    return String.Format("{0}({1})", baseName, period);
                else
                    return name;
            }
        }

        /// <summary>
        /// base.Reset runs first. On a full reset, SetupValuesList then re-registers these same
        /// list objects, and clearing them afterwards empties what valuesList refers to.
        /// </summary>
        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;

            adxValues.Clear();
            plusDMValues.Clear();
            minusDMValues.Clear();
            trValues.Clear();
            plusDIValues.Clear();
            minusDIValues.Clear();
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
    }
}
