/*
 * Computes the Commodity Channel Index for each bar. For each bar, Compute(index) stores the
 * typical price (H+L+C)/3 in tpValues and keeps a running average of it in smaTPValues. It then
 * stores in values the distance from that average divided by 0.015 times the mean absolute
 * deviation. Until index reaches the period, the average and deviation cover every bar so far.
 * After that they cover the last Period bars, with the average updated from the previous bar's
 * average. The three lists grow together and must be filled in index order. Changing Period or a
 * full Reset clears them for recomputation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaRio;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using WellaRio.Drawing;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    /// <summary>
    /// CCI - Commodity Channel Index
    /// </summary>
    [Serializable]
    public class CCI : IndicatorBase
    {
        #region Definitions

        private const string baseName = "CCI";
        private const string longName = "CCI - Commodity Channel Index";

        #endregion

        #region Private variables

        /// <summary>
        /// CCI result per bar index. This is the list exposed as the indicator's output.
        /// </summary>
        List<decimal> values = new List<decimal>();

        /// <summary>
        /// Typical price per bar. The deviation loops and the rolling average read earlier entries
        /// from it.
        /// </summary>
        List<decimal> tpValues = new List<decimal>();
        /// <summary>
        /// Average typical price per bar. The entry at index-1 seeds the rolling update at index.
        /// </summary>
        List<decimal> smaTPValues = new List<decimal>();
        List<decimal> MPValues = new List<decimal>();

        Color _color = Color.Black;

        // colored histogram
        Color _upBarsColor = Color.LimeGreen;
        Color _downBarsColor = Color.Red;
        int _width = 1;

        /// <summary>
        /// Window length, default 9. Bars with index below it use all bars so far instead of a full
        /// window.
        /// </summary>
        int _period = 9;

        DashStyle dashStyle = DashStyle.Solid;

        string _baseName = baseName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the CCI class.
        /// </summary>
        public CCI()
        {
        }

        /// <summary>
        /// Registers values as the single output, so the base class reads the list Compute writes.
        /// </summary>
        protected override void SetupValuesList()
        {
            this.indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue { Name = CCI.baseName },
            };
            this.valuesList.Clear();
            this.valuesList.Add(values);
        }

        protected override void SetupDisplayElements()
        {
            // Clearing first keeps repeated setup calls from stacking duplicate elements.
            this.indicatorValueList[0].Elements.Clear();

            // Both elements draw the same series: a histogram split into up and down colors, and a
            // line in the main color and dash style.
            this.indicatorValueList[0].Elements.Add(new TwoColorVerticalBars(indicatorValueList[0].Values, _upBarsColor, _downBarsColor, this.axis));
            this.indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, _color, _width, dashStyle, this.axis));
        }

        protected override void Compute(int index)
        {
            // A BaseInterval of 0 means the display interval's bars are used.
            BarList chain = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];
            if (index < 0) return;
            if (index >= chain.Count) return;

            // All three lists are appended in step, so one index refers to the same bar in each. A
            // new index must equal the current count, or the writes below fall outside the lists.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                {
                    values.Capacity += 100;
                    tpValues.Capacity += 100;
                    smaTPValues.Capacity += 100;
                }
                values.Add(0);
                tpValues.Add(0);
                smaTPValues.Add(0);
            }

            // Carrying all three lists forward gives the next bar's rolling average and deviation
            // window values to read. At index 0 the zeros stay.
            if (chain[index].IsEmpty())
            {
                if (index == 0) return;
                values[index] = values[index - 1];
                tpValues[index] = tpValues[index - 1];
                smaTPValues[index] = smaTPValues[index - 1];
                return;
            }

            // The first bar's average is its own typical price, so its deviation is 0 and its CCI
            // is set to 0.
            if (index == 0)
            {
                decimal typicalPrice = (chain[index].High + chain[index].Low + chain[index].Close) / 3;
                tpValues[index] = typicalPrice;
                smaTPValues[0] = typicalPrice;
                values[0] = 0;
                return;
            }

            // Warm-up: the average covers tpValues 0..index. For example, with period 9 at index
            // 3, four prices are averaged and the deviation sum is divided by 4.
            if (index < _period)
            {
                decimal typicalPrice = (chain[index].High + chain[index].Low + chain[index].Close) / 3;
                tpValues[index] = typicalPrice;

                decimal typicalPriceAverage = SMA.Compute(tpValues.Take(index + 1).ToArray());
                smaTPValues[index] = typicalPriceAverage;

                decimal deviationSum = 0;
                // The mean deviation is each bar's distance from the current average, over the
                // index+1 values there are so far.
                for (int i = 0; i <= index; i++)
                {
                    deviationSum += System.Math.Abs(tpValues[i] - typicalPriceAverage);
                }
                decimal meanDeviation = deviationSum / (index + 1);

                // 0.015 is the usual CCI scale factor. Flat prices have no deviation and give 0.
                decimal cci = meanDeviation == 0 ? 0 : (typicalPrice - typicalPriceAverage) / (0.015m * meanDeviation);
                // Example: typical price 10, average 9 and mean deviation 0.5 give
                // (10-9)/(0.015*0.5) ≈ 133.33.
                values[index] = cci;
                return;
            }
            else
            {
                // With a full window available, only the newest price enters the average and the
                // price at index-_period leaves it.
                decimal typicalPrice = (chain[index].High + chain[index].Low + chain[index].Close) / 3;
                tpValues[index] = typicalPrice;

                // SMA.Compute receives the previous average, the new typical price, the price
                // dropping out and the period. It therefore needs smaTPValues[index-1] and
                // tpValues[index-_period] already filled.
                decimal typicalPriceAverage = SMA.Compute(smaTPValues[index - 1], typicalPrice, tpValues[index - _period], _period);
                smaTPValues[index] = typicalPriceAverage;

                decimal deviationSum = 0;
                // Deviation window covers the last _period bars, index-_period+1 to index,
                // measured from the current average.
                for (int i = index - _period + 1; i <= index; i++)
                {
                    deviationSum += System.Math.Abs(tpValues[i] - typicalPriceAverage);
                }
                // The loop visits exactly _period bars, so dividing by _period gives their mean
                // deviation.
                decimal meanDeviation = deviationSum / _period;

                decimal cci = meanDeviation == 0 ? 0 : (typicalPrice - typicalPriceAverage) / (0.015m * meanDeviation);
                values[index] = cci;
                return;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color),"Black")]
        public Color Color { get { return _color; } set { _color = value; } }
        /// <summary>
        /// The XML form of Color is a string made by the Color TypeConverter, because the Color
        /// property itself is ignored by the serializer.
        /// </summary>
        [XmlElement("Color")]
        [Browsable(false)]
        public string SerializedColor
        {
            get { return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(_color, typeof(string)); }
            set { _color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        /// <summary>
        /// Gets or sets the UpBars Color.
        /// </summary>
        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color),"LimeGreen")]
        public Color UpBarsColor { get { return _upBarsColor; } set { _upBarsColor = value; } }
        /// <summary>
        /// The same string conversion is used for the up-bar color under the element UpBarsColor.
        /// </summary>
        [XmlElement("UpBarsColor")]
        [Browsable(false)]
        public string SerializedUpBarsColor
        {
            get { return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(_upBarsColor, typeof(string)); }
            set { _upBarsColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        /// <summary>
        /// Gets or sets the DownBars Color.
        /// </summary>
        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color),"Red")]
        public Color DownBarsColor { get { return _downBarsColor; } set { _downBarsColor = value; } }
        /// <summary>
        /// The same string conversion is used for the down-bar color under the element
        /// DownBarsColor.
        /// </summary>
        [XmlElement("DownBarsColor")]
        [Browsable(false)]
        public string SerializedDownBarsColor
        {
            get { return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(_downBarsColor, typeof(string)); }
            set { _downBarsColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        /// <summary>
        /// Gets or sets the graphic line Width.
        /// </summary>
        [Category("Display")]
        [DefaultValue(1)]
        public int Width { get { return _width; } set { _width = value; } }

        /// <summary>
        /// Gets or sets the graphic line DashStyle.
        /// </summary>
        [Category("Display")]
        [DefaultValue(typeof(DashStyle), "Solid")]
        public DashStyle DashStyle { get { return dashStyle; } set { dashStyle = value; } }

        /// <summary>
        /// Gets or sets the CCI period.
        /// </summary>
        [Category("Settings")]
        [DefaultValue(9)]
        public int Period { get { return _period; } set { _period = value; Reset(false); } }

        /// <summary>
        /// Gets or sets the indicator's Short name.
        /// </summary>
        [Category("Indicator")]
        [DefaultValue("CCI")]
        public override string ShortName { get { return _baseName; } set { _baseName = value; } }

        /// <summary>
        /// Gets the indicator's Long name.
        /// </summary>
        [Browsable(false)]
        public override string LongName { get { return longName; } }

        /// <summary>
        /// Gets the indicator's Display name.
        /// </summary>
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                // An unrenamed indicator shows its period, e.g. "CCI(9)". A custom ShortName
                // replaces the whole label.
                if (this._baseName == CCI.baseName)
                    return string.Format("{0}({1})", CCI.baseName, this._period);
                return this._baseName;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Resets all the parameters values to its defaults.
        /// </summary>
        /// <param name="onlyDisplay">Indicates if only the display parameters should be reseted.</param>
        public override void Reset(bool onlyDisplay)
        {
            // The base reset runs first. A full reset then empties every series so Compute
            // restarts from index 0.
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;

            values.Clear();

            tpValues.Clear();
            smaTPValues.Clear();
            MPValues.Clear();
        }

        /// <summary>
        /// Indicates if the indicator is an overlay to the main Close field.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public override bool IsOverlay { get { return false; } }

        #endregion
    }
}
