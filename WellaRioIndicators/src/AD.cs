/*
 * Builds a cumulative Accumulation/Distribution line over the chart's bars. Compute(index) takes
 * one bar's money flow from the static Compute(Bar), which is the open-to-close move as a share of
 * the high-low range times volume, and adds it to the previous bar's total. The total is stored in
 * the values list, which SetupValuesList registers as the single output and SetupDisplayElements
 * draws as one line. Empty bars repeat the previous total. A full Reset empties the list so totals
 * are rebuilt from index 0. The static ComputeEQS variant is used by CMF.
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
    /// AD - Accumulation/Distribution
    /// </summary>
    [Serializable]
    public class AD : IndicatorBase
    {
        #region Definitions

        /// <summary>
        /// Default short name. DisplayName compares _baseName with it to tell whether the user has
        /// renamed the indicator.
        /// </summary>
        private const string baseName = "A/D";
        private const string longName = "A/D Line";

        #endregion

        #region Private variables

        /// <summary>
        /// Running A/D total for each bar index computed so far. Entry N exists only after Compute
        /// has reached index N.
        /// </summary>
        List<decimal> values = new List<decimal>();

        Color _color = Color.Red;
        int _width = 1;

        string _baseName = baseName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the AD class.
        /// </summary>
        public AD()
        {
        }

        /// <summary>
        /// Declares one output named after baseName and adds the values list itself to valuesList,
        /// so the base class reads the same list that Compute fills.
        /// </summary>
        protected override void SetupValuesList()
        {
            this.indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue { Name = AD.baseName },
            };
            this.valuesList.Clear();
            this.valuesList.Add(values);
        }

        /// <summary>
        /// Clears old elements before adding one solid line, so color or width changes show up on
        /// the next setup call without leaving duplicate lines.
        /// </summary>
        protected override void SetupDisplayElements()
        {
            this.indicatorValueList[0].Elements.Clear();
            this.indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, _color, _width, DashStyle.Solid, this.axis));
        }

        protected override void Compute(int index)
        {
            // A BaseInterval of 0 means the indicator follows the chart's display interval.
            BarList chain = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];
            if (index < 0) return;
            if (index >= chain.Count) return;
            
            // Indexes must arrive in order: a slot is appended only when index equals the count,
            // so index N needs 0..N-1 computed first. Capacity grows in steps of 100.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                    values.Capacity += 100;
                values.Add(0);
            }
            
            // An empty bar adds no flow and repeats the previous total. At index 0 it keeps the
            // appended 0.
            if (chain[index].IsEmpty())
            {
                if (index == 0) return;
                values[index] = values[index - 1];
                return;
            }

            // Example: O=10, H=12, L=8, C=11, V=1000 gives (11-10)/(12-8)*1000 = 250. With a
            // previous total of 400, this bar stores 650.
            decimal tmpValue = AD.Compute(chain[index]);

            if (index == 0)
                values[index] = tmpValue;
            else
                values[index] = values[index - 1] + tmpValue;
        }

        /// <summary>
        /// A bar with no range (High equal to Low) returns 0, which also avoids dividing by zero.
        /// </summary>
        public static decimal Compute(Bar bar)
        {
            if (bar.High == bar.Low)
                return 0;
            return (bar.Close - bar.Open) / (bar.High - bar.Low) * bar.Volume;
        }

        /// <summary>
        /// Weights where the close sits in the range. With H=12, L=8, C=11, V=1000 this is
        /// ((11-8)-(12-11))/4*1000 = 500. A close at the midpoint gives 0.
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
        [DefaultValue(typeof(Color), "Red")]
        public Color Color { get { return _color; } set { _color = value; } }
        /// <summary>
        /// Color itself is XML-ignored. This string, made with the Color TypeConverter, is written
        /// and read under the element name Color.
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
        [DefaultValue("A/D")]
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
                // An unrenamed indicator shows the plain base name, and a custom ShortName is
                // shown as is.
                if (this._baseName == AD.baseName)
                    return string.Format("{0}", AD.baseName);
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
            // The base reset runs first. A display-only reset keeps the computed totals, while a
            // full reset empties them.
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
