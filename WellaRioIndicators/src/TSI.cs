/*
 * Computes the True Strength Index. The bar-to-bar change in close is smoothed twice by
 * EMA.Compute, first over the longer and then over the shorter of Period1 and Period2. The same
 * double smoothing is applied to the absolute change, and the first result is divided by the
 * second and scaled to percent. A signal line smooths the index over SignalPeriod, and the
 * oscillator is the difference between index and signal, drawn as vertical bars. Compute(int) runs
 * per bar in ascending order and reads every EMA state from the previous slot, and any period
 * change clears all seven lists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System;
using System.Drawing.Design;
using WellaRio.Drawing;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    [Serializable]
    public class TSI : IndicatorBase
    {
        #region Constants

        private const string baseName = "TSI";
        private const string longName = "TSI - True Strength Index";

        #endregion

        #region PrivateVariables

        /// <summary>
        /// The three output series, one slot per bar index, in the same order as the names in
        /// SetupValuesList.
        /// </summary>
        private List<decimal> tsiValues = new List<decimal>();
        private List<decimal> signalValues = new List<decimal>();
        private List<decimal> oscilatorValues = new List<decimal>();

        /// <summary>
        /// EMA state for the signed close change: the long-period smoothing, then the short-period
        /// smoothing of that result.
        /// </summary>
        private List<decimal> movAvgLongEma1 = new List<decimal>();
        private List<decimal> movAvgShortEma1 = new List<decimal>();

        /// <summary>
        /// The same two-stage EMA state for the absolute close change. It supplies the denominator
        /// of the index.
        /// </summary>
        private List<decimal> movAvgLongEma2 = new List<decimal>();
        private List<decimal> movAvgShortEma2 = new List<decimal>();

        private Color tsiColor = Color.Red;
        private Color signalColor = Color.Blue;
        private Color oscilatorColor = Color.Khaki;
        private int tsiWidth = 1;
        private int signalWidth = 1;
        private int oscilatorWidth = 2;
        private int period1 = 25;
        private int period2 = 13;
        private int signalPeriod = 9;
        private string name = "TSI";

        #endregion

        #region Constructor

        public TSI()
        {
        }

        #endregion

        #region Calculate Methods

        protected override void SetupValuesList()
        {
            // Slot 0 is the index, slot 1 the signal and slot 2 the oscillator.
            // SetupDisplayElements picks the graph type by these positions.
            indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue{Name = baseName},
                new IndicatorValue{Name = "signal"},
                new IndicatorValue{Name = "oscilator"},
            };

            valuesList.Clear();
            valuesList.Add(tsiValues);
            valuesList.Add(signalValues);
            valuesList.Add(oscilatorValues);
        }

        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[1].Elements.Clear();
            indicatorValueList[2].Elements.Clear();

            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, tsiColor, tsiWidth, DashStyle.Solid, axis));
            indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, signalColor, signalWidth, DashStyle.Solid, axis));
            // Slot 2, the oscillator, is drawn as vertical bars instead of a line.
            indicatorValueList[2].Elements.Add(new VerticalBars(indicatorValueList[2].Values, oscilatorColor, true, axis));

        }

        protected override void Compute(int index)
        {
            BarList bars = chart[BaseInterval == 0 ? DisplayInterval : BaseInterval];

            if (index < 0)
            {
                //Get a notification back from neg. index so method can use it in recurisive cycle.
                return;
            }

            if (index >= bars.Count)
            {
                //Probably shares bar base interval under display interval.
                //Want to take the imported bars smaller then base interval.
                return;
            }

            // On the first visit to this index, a zero slot is added to all seven lists, with
            // capacity growing in steps of 100.
            if (index == tsiValues.Count)
            {
                if (tsiValues.Count == tsiValues.Capacity)
                {
                    tsiValues.Capacity += 100;
                    signalValues.Capacity += 100;
                    oscilatorValues.Capacity += 100;
                    movAvgLongEma1.Capacity += 100;
                    movAvgShortEma1.Capacity += 100;
                    movAvgLongEma2.Capacity += 100;
                    movAvgShortEma2.Capacity += 100;
                }
                tsiValues.Add(0);
                signalValues.Add(0);
                oscilatorValues.Add(0);
                movAvgLongEma1.Add(0);
                movAvgShortEma1.Add(0);
                movAvgLongEma2.Add(0);
                movAvgShortEma2.Add(0);
            }

            // An empty first bar leaves its slot at zero.
            if (bars[index].IsEmpty() && index == 0)
            {
                return;
            }

            if (index != 0)
            {
                // A change needs two consecutive non-empty closes. If either bar is empty, every
                // output and EMA state is carried forward from the previous slot unchanged.
                if (bars[index].IsEmpty() || bars[index - 1].IsEmpty())
                {
                    //Make empty values.
                    tsiValues[index] = tsiValues[index - 1];
                    signalValues[index] = signalValues[index - 1];
                    oscilatorValues[index] = oscilatorValues[index - 1];

                    movAvgLongEma1[index] = movAvgLongEma1[index - 1];
                    movAvgShortEma1[index] = movAvgShortEma1[index - 1];

                    movAvgLongEma2[index] = movAvgLongEma2[index - 1];
                    movAvgShortEma2[index] = movAvgShortEma2[index - 1];

                    return;
                }
            }


            // Index 0 has no previous close, so all its values stay 0 and become the starting EMA
            // states.
            if (index == 0) return;

            var pc = bars[index].Close - bars[index - 1].Close;

            // Math.Max and Math.Min pick the longer and shorter period no matter which property
            // holds which. With 25 and 13, the first stage uses 25 and the second uses 13, and
            // swapping the two settings gives the same result.
            var M = EMA.Compute(movAvgLongEma1[index - 1], pc, Math.Max(Period1, Period2));

            movAvgLongEma1[index] = M;

            var m = EMA.Compute(movAvgShortEma1[index - 1], M, Math.Min(Period1, Period2));

            movAvgShortEma1[index] = m;

            var aM = EMA.Compute(movAvgLongEma2[index - 1], Math.Abs(pc), Math.Max(Period1, Period2));
        
            movAvgLongEma2[index] = aM;

            var am = EMA.Compute(movAvgShortEma2[index - 1], aM, Math.Min(Period1, Period2));

            movAvgShortEma2[index] = am;

            // Returns 0 when the smoothed absolute change is 0, for example while closes have not
            // moved since the start, which avoids a division by zero. Example: m = 0.5 and am = 2
            // give 25.
            var tsi = am != 0 ? 100 * m / am : 0;

            tsiValues[index] = tsi;

            // The signal continues from the previous signal slot, which is 0 at index 0, so the
            // first signal starts from zero.
            var signal = EMA.Compute(signalValues[index - 1], tsi, SignalPeriod);

            signalValues[index] = signal;

            // Positive while the index is above its signal and negative while it is below.
            oscilatorValues[index] = tsi - signal;
        }

        #endregion

        #region Properties

        [Category("Display")]
        [DefaultValue(typeof(Color), "Red")]
        [XmlIgnore]
        public Color TsiColor
        {
            get { return tsiColor; }
            set { tsiColor = value; }
        }

        [Browsable(false)]
        [XmlElement("TsiColor")]
        public string SerializedTsiColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(tsiColor, typeof(string)) as string; }
            set { tsiColor = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color), "Blue")]
        public Color SignalColor
        {
            get { return signalColor; }
            set { signalColor = value; }
        }

        [Browsable(false)]
        [XmlElement("SignalColor")]
        public string SerializedSignalColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(signalColor, typeof(string)) as string; }
            set { signalColor = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color), "Khaki")]
        public Color OscilatorColor
        {
            get { return oscilatorColor; }
            set { oscilatorColor = value; }
        }

        [Browsable(false)]
        [XmlElement("OscilatorColor")]
        public string SerializedOscilatorColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(oscilatorColor, typeof(string)) as string; }
            set { oscilatorColor = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int TsiWidth
        {
            get { return tsiWidth; }
            set { tsiWidth = value; }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int SignalWidth
        {
            get { return signalWidth; }
            set { signalWidth = value; }
        }

        [Category("Display")]
        [DefaultValue(2)]
        public int OscilatorWidth
        {
            get { return oscilatorWidth; }
            set { oscilatorWidth = value; }
        }

        [Category("Settings")]
        [DefaultValue(25)]
        public int Period1
        {
            get { return period1; }
            // Each of the three period setters clears all computed values on every assignment.
            set { period1 = value; Reset(false); }
        }

        [Category("Settings")]
        [DefaultValue(13)]
        public int Period2
        {
            get { return period2; }
            set { period2 = value; Reset(false); }
        }

        [Category("Settings")]
        [DefaultValue(9)]
        public int SignalPeriod
        {
            get { return signalPeriod; }
            set { signalPeriod = value; Reset(false); }
        }

        [DefaultValue("TSI")]
        [Category("Indicator")]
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
                // The default name shows the periods in the order SignalPeriod, Period1, Period2,
                // for example "TSI(9,25,13)"; a custom name is shown unchanged.
                if (name == baseName)
                    return string.Format("{0}({1},{2},{3})", baseName, signalPeriod, period1, period2);
                else
                    return name;
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            // With onlyDisplay set to true the values are kept; otherwise all three outputs and
            // all four EMA states are emptied, so the EMAs restart from zero.
            if (onlyDisplay == true) return;

            tsiValues.Clear();
            signalValues.Clear();
            oscilatorValues.Clear();
            movAvgLongEma1.Clear();
            movAvgShortEma1.Clear();
            movAvgLongEma2.Clear();
            movAvgShortEma2.Clear();
        }

        [Browsable(false)]
        [XmlIgnore]
        public override bool IsOverlay
        {
            get { return false; }
        }

        #endregion
    }
}
