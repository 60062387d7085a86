/*
 * Computes TRIX. Each close passes through three chained EMAs of length Period, TRIX is the
 * fractional change of the third EMA from the previous bar, and the signal line is an EMA of TRIX
 * over SignalPeriod. Compute keeps five parallel lists per bar index, and each bar builds on the
 * previous bar's stored EMAs. Only the TRIX and signal lists are registered as plotted series.
 * Changing Period or SignalPeriod calls Reset(false), which empties every list so the chain is
 * reseeded from the first bar.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using WellaRio.Drawing;


namespace WellaRio.Indicators
{
    [Serializable]
    public class TRIX : IndicatorBase
    {
        const string baseName = "TRIX";
        const string longName = "TRIX - Triple Exponential Average";
        /// <summary>
        /// TRIX per bar. The three ema lists hold each smoothing stage and signalValues holds the
        /// signal line, all indexed by bar and kept the same length.
        /// </summary>
        List<decimal> trixValues = new List<decimal>();
        List<decimal> ema1values = new List<decimal>();
        List<decimal> ema2values = new List<decimal>();
        List<decimal> ema3values = new List<decimal>();
        List<decimal> signalValues = new List<decimal>();

        Color trixColor = Color.Red;
        Color signalColor = Color.Blue;

        int trixWidth = 1;
        int signalWidth = 1;

        int period = 15;
        int signalPeriod = 9;

        string name = baseName;

        public TRIX() : base() { }

        protected override void SetupValuesList()
        {           
            // Entry 0 plots trixValues and entry 1 plots signalValues, matching the order of
            // valuesList below.
            indicatorValueList = new IndicatorValue[2] { new IndicatorValue() { Name = baseName }, new IndicatorValue() { Name = "signal" } };

            valuesList.Clear();
            valuesList.Add(trixValues);
            valuesList.Add(signalValues);
        }

        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();

            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, trixColor, trixWidth, DashStyle.Solid, axis));
            indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, signalColor, signalWidth, DashStyle.Solid, axis));
        }

        protected override void Compute(int index)
        {
            BarList bars = chart[BaseInterval == 0 ? DisplayInterval : BaseInterval];

            if (index < 0) return;
            if (index >= bars.Count) return;

            // Bars must be computed in order. Only an index equal to the current count appends
            // slots to all five lists; earlier indexes are recomputed in place.
            if (index == trixValues.Count)
            {
                // All five lists grow by a fixed 100 slots together whenever the TRIX list is
                // full.
                if (trixValues.Count == trixValues.Capacity)
                {
                    trixValues.Capacity += 100;
                    ema1values.Capacity += 100;
                    ema2values.Capacity += 100;
                    ema3values.Capacity += 100;
                    signalValues.Capacity += 100;
                }

                trixValues.Add(0);
                ema1values.Add(0);
                ema2values.Add(0);
                ema3values.Add(0);
                signalValues.Add(0);
            }

            // The EMAs are also carried forward, so the bar after a gap continues smoothing from
            // the last real values.
            if (bars[index].IsEmpty())
            {
                if (index == 0) return;

                trixValues[index] = trixValues[index - 1];
                ema1values[index] = ema1values[index - 1];
                ema2values[index] = ema2values[index - 1];
                ema3values[index] = ema3values[index - 1];
                signalValues[index] = signalValues[index - 1];
                return;
            }
           
            // All three EMAs are seeded with the first close of a non-empty bar, and TRIX and the
            // signal start at 0. Leading empty bars leave the EMAs at 0 until then.
            if (index == 0 || ema1values[index - 1] == 0)
            {
                // Any previous EMA1 of exactly 0 takes this path, so the whole chain is seeded
                // again from the current close.
                ema1values[index] = bars[index].Close;
                ema2values[index] = bars[index].Close;
                ema3values[index] = bars[index].Close;
                trixValues[index] = 0;
                signalValues[index] = 0;
                return;
            }
          
            // Each stage smooths the output of the stage before it: EMA1 smooths the close, EMA2
            // smooths EMA1, and EMA3 smooths EMA2, all with the same Period.
            decimal ema1 = EMA.Compute(ema1values[index - 1], bars[index].Close, Period);
            decimal ema2 = EMA.Compute(ema2values[index - 1], ema1, Period);
            decimal ema3 = EMA.Compute(ema3values[index - 1], ema2, Period);

            ema1values[index] = ema1;
            ema2values[index] = ema2;
            ema3values[index] = ema3;

            decimal lastVal = ema3values[index - 1];
            // Example: a previous EMA3 of 100 and a new one of 101 give (101 - 100) / 100 = 0.01.
            // A previous value of 0 gives Math.Sign of the new EMA3, which is -1, 0 or 1.
            decimal trix = lastVal != 0 ? (ema3 - lastVal) / lastVal : Math.Sign(ema3);

            trixValues[index] = trix;

            // The signal EMA continues from the 0 set on the seeding bar.
            decimal signal = EMA.Compute(signalValues[index - 1], trix, signalPeriod);
            signalValues[index] = signal;     
        }

        [Category("Display")][DefaultValue(typeof(Color),"Red")][XmlIgnore] 
        public Color TrixColor
        {
            get { return trixColor; }
            set { trixColor = value; }
        }

        /// <summary>
        /// The TRIX color is XML-ignored, so it is stored as a string under the element Color
        /// through the Color TypeConverter. The signal color is handled the same way under
        /// SignalColor.
        /// </summary>
        [XmlElement("Color")][Browsable(false)]
        public string SerializedColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(trixColor, typeof(string)) as string; }
            set { trixColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        [XmlIgnore][Category("Display")][DefaultValue(typeof(Color), "Blue")] 
        public Color SignalColor
        {
            get { return signalColor; }
            set { signalColor = value; }
        }

        [XmlElement("SignalColor")][Browsable(false)]
        public string SerializedSignalColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(signalColor, typeof(string)) as string; }
            set { signalColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        /// <summary>
        /// The width and color setters only store the value and clear no computed data.
        /// </summary>
        [Category("Display")][DefaultValue(1)]
        public int TrixWidth
        {
            get { return trixWidth; }
            set { trixWidth = value; }
        }

        [Category("Display")][DefaultValue(1)]
        public int SignalWidth
        {
            get { return signalWidth; }
            set { signalWidth = value; }
        }
        
        [Category("Settings")][DefaultValue(15)]
        public int Period
        {
            get { return period; }
            set
            {
                // Every EMA depends on Period, so all five lists are cleared and rebuilt.
                period = value;
                Reset(false);
            }
        }

        [Category("Settings")][DefaultValue(9)]
        public int SignalPeriod
        {
            get { return signalPeriod; }
            set
            {
                // A new signal length changes every signal value, so this also triggers a full
                // reset.
                signalPeriod = value;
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
                // The default label shows both lengths, as in "TRIX(15,9)". A custom ShortName is
                // returned unchanged.
                if (name == baseName)
                    return string.Format("{0}({1},{2})", baseName, period, signalPeriod);
                return name;
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            // A display-only reset keeps all five lists, so no EMA chain has to be rebuilt.
            if (onlyDisplay) return;

            trixValues.Clear();
            ema1values.Clear();
            ema2values.Clear();
            ema3values.Clear();
            signalValues.Clear();
        }

        [Browsable(false)]
        [XmlIgnore]
        public override bool IsOverlay { get { return false; } }
    }
}
