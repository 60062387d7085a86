/*
 * Computes MACD from bar closes. It takes a fast and a slow EMA of the closes, uses their
 * difference as the MACD line, an EMA of that line as the signal, and optionally MACD minus signal
 * as a histogram. Compute(int) keeps five parallel lists, one slot per bar, and builds each slot
 * from the previous one through EMA.Compute. The histogram series and its bar graph exist only
 * when Histogram is on. Changing any period or the histogram switch clears every stored value
 * through Reset.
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
    public class MACD : IndicatorBase
    {
         private const string baseName = "MACD";
        private const string longName = "MACD - Moving Average Convergence/Divergence";
        #region FIELDS
        /// <summary>
        /// Five parallel lists indexed by bar. They are appended, copied and cleared together, so
        /// their lengths stay equal.
        /// </summary>
        private List<decimal> macdValues = new List<decimal>();
        private List<decimal> signalValues = new List<decimal>();
        /// <summary>
        /// Both EMAs are kept per bar because each next EMA value needs the previous one.
        /// </summary>
        private List<decimal> ema1Values = new List<decimal>();
        private List<decimal> ema2Values = new List<decimal>();
        private List<decimal> histValues = new List<decimal>();

        private Color macdColor = Color.Red;
        private Color signalColor = Color.Blue;
        private Color histogramColor = Color.Khaki;
        
        private bool histogram;
        private int macdWidth = 1;
        private int signalWidth = 1;

        private int period1 = 12;
        private int period2 = 26;
        private int signalPeriod = 20;

        private string name = "MACD";
        #endregion

        public MACD() { }
        protected override void SetupValuesList()
        {
            
            // The series array holds two or three entries depending on histogram. valuesList
            // follows the same order: MACD, then signal, then histogram.
            if (histogram)
            {
                indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName }, new IndicatorValue() { Name = "signal" }, new IndicatorValue() { Name = "histogram" } };
            }
            else
            {
                indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName }, new IndicatorValue() { Name = "signal" } };
            }
            valuesList.Clear();
            valuesList.Add(macdValues);
            valuesList.Add(signalValues);

            if (histogram)
            {
                valuesList.Add(histValues);
            }
        }
        protected override void SetupDisplayElements()
        {
            // first clear the list
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();

            if (histogram)
            {
                indicatorValueList[2].Elements.Clear();
            }
            // Both lines are drawn solid; only their color and width can be set.
            indicatorValueList[0].Elements.Add( new LineGraph(indicatorValueList[0].Values, macdColor, macdWidth,DashStyle.Solid,  axis));
            indicatorValueList[1].Elements.Add( new LineGraph(indicatorValueList[1].Values, signalColor, signalWidth,DashStyle.Solid, axis));

            if (histogram)
            {
                indicatorValueList[2].Elements.Add( new VerticalBars(indicatorValueList[2].Values, histogramColor, true,axis));
            }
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

            // Slots are added only at index Count, so bars must be computed in ascending order.
            // All five lists grow together, with capacity growing in steps of 100.
            if (index == macdValues.Count)
            {
                if (macdValues.Count == macdValues.Capacity)
                {
                    macdValues.Capacity += 100;
                    signalValues.Capacity += 100;
                    ema1Values.Capacity += 100;
                    ema2Values.Capacity += 100;
                    histValues.Capacity += 100;
                  
                }
                macdValues.Add(0);
                signalValues.Add(0);
                ema1Values.Add(0);
                ema2Values.Add(0);
                histValues.Add(0);
            }

            // An empty bar repeats every previous value. An empty first bar leaves the 0
            // placeholders in place.
            if (barList[index].IsEmpty() == true)
            {
                if (index == 0)
                {
                    return;
                }

                macdValues[index] = macdValues[index - 1];
                signalValues[index] = signalValues[index - 1];
                ema1Values[index] = ema1Values[index - 1];
                ema2Values[index] = ema2Values[index - 1];
                histValues[index] = histValues[index - 1];
                return;
            }
            // Both EMAs are seeded with the first close. This makes MACD 0 on the first bar, and
            // the signal EMA is seeded with 0 to match.
            if (index == 0)
            {
                ema1Values[index] = barList[0].Close;
                ema2Values[index] = barList[0].Close;
                macdValues[index] = 0;
                signalValues[index] = 0;
                if (histogram)
                {
                    histValues[index] = 0;
                }
                return;
            }
            // The shorter period always drives the fast EMA and the longer one the slow EMA. So
            // Period1 12 with Period2 26 gives the same lines as the reverse.
            decimal ema1 = EMA.Compute(ema1Values[index - 1],barList[index].Close,Math.Min(Period1,Period2));
            decimal ema2 = EMA.Compute(ema2Values[index - 1], barList[index].Close, Math.Max(Period1, Period2));
            ema1Values[index] = ema1;
            ema2Values[index] = ema2;

            // Example: a fast EMA of 105 and a slow EMA of 103 give MACD 2. With a previous signal
            // of 1 and SignalPeriod 20 (alfa 2/21), the signal becomes 1 + 2/21 × 1 ≈ 1.095, and
            // the histogram becomes 2 − 1.095 ≈ 0.905.
            decimal macd = ema1 - ema2;
            macdValues[index] = macd;
            decimal signal = EMA.Compute(signalValues[index - 1], macd, SignalPeriod);
            signalValues[index] = signal;
            // With Histogram off, histValues keeps its 0 placeholders and is not added to
            // valuesList.
            if (histogram)
            {
                histValues[index] = macd - signal;
            }
        }
        

        // public
        
        [XmlIgnore]
        [Category("Display"), DefaultValue(typeof(Color), "Red")]
        public Color MacdColor
        {
            get { return macdColor; }
            set
            {
                macdColor = value;
                
            }
        }
        /// <summary>
        /// MacdColor is XmlIgnore, so this string form carries it in XML through the Color type
        /// converter, both when saving and when loading.
        /// </summary>
        [XmlElement("MacdColor"), Browsable(false)]
        public string SerializedMacdColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(macdColor, typeof(string)) as string; }
            set { macdColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }
        [XmlIgnore]
        [Category("Display"), DefaultValue(typeof(Color), "Blue")]
        public Color SignalColor
        {
            get { return signalColor; }
            set
            {
                signalColor = value;
            }
        }
        [XmlElement("SignalColor"), Browsable(false)]
        public string SerializedSignalColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(signalColor, typeof(string)) as string; }
            set { signalColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }
        [XmlIgnore]
        [Category("Display"), DefaultValue(typeof(Color), "Khaki")]
        public Color HistogramColor
        {
            get { return histogramColor; }
            set {
                histogramColor = value;
                
            }
        }
        [XmlElement("HistogramColor"), Browsable(false)]
        public string SerializedHistogramColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(histogramColor, typeof(string)) as string; }
            set { histogramColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }
        [DefaultValue(1), Category("Display")]
        public int MacdWidth
        {
            get { return macdWidth; }
            set { macdWidth = value; }
        }
        [DefaultValue(1), Category("Display")]
        public int SignalWidth
        {
            get { return signalWidth; }
            set { signalWidth = value; }
        }

        [Category("Settings")]
        [DefaultValue(12)]
        public int Period1
        {
            get { return period1; }
            set
            {
                period1 = value;
                // Changing a period invalidates every stored value, so all five lists are cleared.
                Reset(false);
            }
        }
        [Category("Settings")]
        [DefaultValue(26)]
        public int Period2
        {
            get { return period2; }
            set
            {
                period2 = value;
                Reset(false);
            }
        }
        [DefaultValue(20)]
        [Category("Settings")]
        public int SignalPeriod
        {
            get { return signalPeriod; }
            set
            {
                signalPeriod = value;
                Reset(false);
            }
        }
        [DefaultValue(false)]
        [Category("Settings")]
        public bool Histogram
        {
            get { return histogram; }
            set
            {
                // The switch changes how many series SetupValuesList builds, and it also clears
                // the stored values.
                histogram = value;
                Reset(false);
            }
        }
        [Category("Indicator")]
        [DefaultValue(baseName)]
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
            // The default name lists the signal period first, then the two EMA periods, e.g.
            // MACD(20,12,26).
            get { return (name != baseName ? name : string.Format("{0}({1},{2},{3})",new object[]{baseName,signalPeriod,period1,period2})); }
        }

        /// <summary>
        /// All five lists are cleared together unless only the display is being reset.
        /// </summary>
        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;
            macdValues.Clear();
            signalValues.Clear();
            ema1Values.Clear();
            ema2Values.Clear();
            histValues.Clear();
        }
        [Browsable(false), XmlIgnore]
        public override bool IsOverlay
        {
            get { return false; }
        }
    }
}
