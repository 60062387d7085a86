/*
 * Computes On Balance Volume, a running volume total. Compute(index) compares each bar's close
 * with the previous bar's close: volume is added on a rise, subtracted on a fall and nothing
 * changes on an equal close. The total is kept in the values list, which is registered as the
 * single output and drawn as a line. The first bar starts at 0. When the current or previous bar
 * is empty, the previous total is repeated. The static Compute and ComputeEQS give the same
 * per-bar money-flow figures as in the A/D class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaRio;
using System.ComponentModel;
using System.Drawing;
using WellaRio.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    /// <summary>
    /// OBV - On Balance Volume
    /// </summary>
    [Serializable]
    public class OBV : IndicatorBase
    {
        #region Definitions

        private const string baseName = "OBV";
        private const string longName = "OBV - On Balance Volume";

        #endregion

        #region Private variables

        /// <summary>
        /// Running OBV total per bar index. Entry N exists only after index N has been computed.
        /// </summary>
        List<decimal> values = new List<decimal>();

        Color _color = Color.Red;
        int _width = 1;

        string _baseName = baseName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the OBV class.
        /// </summary>
        public OBV()
        {
        }

        /// <summary>
        /// Registers values as the single output series named "OBV".
        /// </summary>
        protected override void SetupValuesList()
        {
            this.indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue { Name = OBV.baseName },
            };
            this.valuesList.Clear();
            this.valuesList.Add(values);
        }

        /// <summary>
        /// Clears before adding, so repeated setup calls leave one solid line with the current
        /// color and width.
        /// </summary>
        protected override void SetupDisplayElements()
        {
            this.indicatorValueList[0].Elements.Clear();
            this.indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, _color, _width, DashStyle.Solid, this.axis));
        }

        protected override void Compute(int index)
        {
            // A BaseInterval of 0 means the display interval's bars are used.
            BarList chain = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

            if (index < 0) return;
            if (index >= chain.Count) return;

            // Indexes must arrive in order: only index == Count appends a slot. Capacity grows in
            // steps of 100.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                    values.Capacity += 100;
                values.Add(0);
            }

            // An empty first bar keeps the appended 0.
            if (chain[index].IsEmpty() && index == 0) return;

            if (index != 0)
            {
                // A close can only be compared between two real bars, so an empty bar on either
                // side repeats the previous total.
                if (chain[index].IsEmpty() || chain[index - 1].IsEmpty())
                {
                    values[index] = values[index - 1];
                    return;
                }
            }

            // OBV starts at 0 on the first bar, since there is no earlier close to compare with.
            if (index == 0)
            {
                values[index] = 0;
                return;
            }

            decimal tmpValue = 0;

            // Example: a previous total of 500, a close of 11 against a previous 10 and volume 200
            // give 700. A close of 9 would give 300.
            if (chain[index].Close > chain[index - 1].Close)
            {
                tmpValue = values[index - 1] + chain[index].Volume;
            }
            else if (chain[index].Close < chain[index - 1].Close)
            {
                tmpValue = values[index - 1] - chain[index].Volume;
            }
            else
            {
                tmpValue = values[index - 1];
            }

            values[index] = tmpValue;
        }

        /// <summary>
        /// The open-to-close move as a share of the high-low range, times volume. A zero range
        /// returns 0 instead of dividing by zero.
        /// </summary>
        public static decimal Compute(Bar bar)
        {
            if (bar.High == bar.Low)
                return 0;
            return (bar.Close - bar.Open) / (bar.High - bar.Low) * bar.Volume;
        }

        /// <summary>
        /// Example: H=12, L=8, C=11, V=1000 gives ((11-8)-(12-11))/4*1000 = 500. A close at the
        /// midpoint of the range gives 0.
        /// </summary>
        public static decimal ComputeEQS(Bar bar)
        {
            if (bar.High == bar.Low)
                return 0;
            return ((bar.Close - bar.Low) - (bar.High - bar.Close)) / (bar.High - bar.Low) * bar.Volume;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color),"Red")]
        public Color Color { get { return _color; } set { _color = value; } }
        /// <summary>
        /// Color is written to XML as a string made by the Color TypeConverter, under the element
        /// Color.
        /// </summary>
        [XmlElement("Color")]
        [Browsable(false)]
        public string SerializedColor
        {
            get { return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(_color, typeof(string)); }
            set { _color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }

        /// <summary>
        /// Gets or sets the graphic line Width.
        /// </summary>
        [Category("Display")]
        [DefaultValue(1)]
        public int Width { get { return _width; } set { _width = value; } }

        /// <summary>
        /// Gets or sets the indicator's Short name.
        /// </summary>
        [Category("Indicator")]
        [DefaultValue("OBV")]
        public override string ShortName { get { return this._baseName; } set { this._baseName = value; } }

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
                // An unrenamed indicator shows "OBV", and a custom ShortName is shown as is.
                if (this._baseName == OBV.baseName)
                    return string.Format("{0}", OBV.baseName);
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
            // The base reset runs first. A full reset empties the totals so Compute rebuilds them
            // from index 0.
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;

            values.Clear();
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
