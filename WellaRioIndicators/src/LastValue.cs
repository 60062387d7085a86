/*
 * Plots, for each bar, one chosen field (Open, High, Low or Close) of the preceding bar in a
 * coarser base interval, which defaults to the day setting in Bar. Compute(index) finds the
 * current bar's time rounded to BaseInterval in the chart's list for that interval. It then steps
 * back one position and copies the field selected by OhlcValue into values. With no earlier base
 * bar the value is 0. Changing BaseInterval to a new value or changing OhlcValue fully resets the
 * values, and the line is drawn as an overlay on the price data.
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
    [Serializable]
    public class LastValue : IndicatorBase
    {
        #region Definitions

        private const string baseName = "Last";
        private const string longName = "Last OHLC value";

        /// <summary>
        /// Selects which field of the earlier base-interval bar Compute copies.
        /// </summary>
        public enum OHLCEnum { Open, High, Low, Close };

        #endregion

        #region Private variables

        List<decimal> values = new List<decimal>();

        /// <summary>
        /// Defaults to the day setting in Bar, matching the DefaultValue of 1440 on the property.
        /// </summary>
        int _baseInterval = Bar.dayTotalMinutes;
        /// <summary>
        /// Stored in this class so BackFillExtraBars has its own default of 2.
        /// </summary>
        int _backFillExtraBars = 2;

        Color _color = Color.Gray;
        int _width = 1;
        DashStyle _dashStyle = DashStyle.Dash;

        OHLCEnum ohlcValue = OHLCEnum.Close;

        string _baseName = baseName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the LastValue class.
        /// </summary>
        public LastValue()
        {
        }

        /// <summary>
        /// Overridden so the interval is stored here with a daily default, and so changes clear the
        /// computed values.
        /// </summary>
        [Category("Settings")]
        [DefaultValue(1440)]
        public override int BaseInterval
        {
            get
            {
                return this._baseInterval;
            }
            // Reset(false) runs before the new interval is stored. Assigning the same value skips
            // it and keeps the computed values.
            set
            {
                // Avoid reseting the indicator when not needed
                if (value != this._baseInterval) this.Reset(false);

                this._baseInterval = value;
            }
        }

        [Category("Settings")]
        [DefaultValue(2)]
        public override int BackFillExtraBars
        {
            get { return this._backFillExtraBars; }
            set { this._backFillExtraBars = value; }
        }

        /// <summary>
        /// Registers values as the one output series named "Last".
        /// </summary>
        protected override void SetupValuesList()
        {
            this.indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue { Name = LastValue.baseName }, // OHLC
            };
            this.valuesList.Clear();
            this.valuesList.Add(values);
        }

        /// <summary>
        /// Rebuilds the single line with the current color, width and dash style, dashed by
        /// default.
        /// </summary>
        protected override void SetupDisplayElements()
        {
            this.indicatorValueList[0].Elements.Clear();
            this.indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, _color, _width, _dashStyle, this.axis));
        }

        protected override void Compute(int index)
        {
            // A BaseInterval of 0 means the display interval's bars are used.
            BarList chain = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

            if (index < 0) return;
            if (index >= chain.Count) return;

            // A new index must equal the current count. Capacity grows in steps of 100.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                    values.Capacity += 100;
                values.Add(0);
            }

            // An empty bar repeats the previous value. At index 0 it keeps 0.
            if (chain[index].IsEmpty())
            {
                if (index == 0) return;
                values[index] = values[index - 1];
                return;
            }

            // Rounds this bar's time to the base interval, finds that time in the base-interval
            // list and subtracts one. The result points at the base bar before the one containing
            // this bar.
            int tmpIndex = chain.chart[BaseInterval].IndexOf(Bar.ToBarTime(chain[index].dateTime, BaseInterval)) - 1;

            // A negative position means there is no earlier base bar to read, for example at the
            // start of the data.
            if (tmpIndex >= 0)
            {
                Bar tmpBar = chain.chart[this.BaseInterval][tmpIndex];
                decimal tmpOhlcValue = 0;
                // Copies only the field named by ohlcValue. For example, with Close, a bar on any
                // day plots the previous day's close.
                switch (this.ohlcValue)
                {
                    case OHLCEnum.Open: tmpOhlcValue = tmpBar.Open; break;
                    case OHLCEnum.High: tmpOhlcValue = tmpBar.High; break;
                    case OHLCEnum.Low:  tmpOhlcValue = tmpBar.Low; break;
                    case OHLCEnum.Close:tmpOhlcValue = tmpBar.Close; break;
                }

                values[index] = tmpOhlcValue;
            }
            else
            {
                // With no earlier base bar there is nothing to copy, so 0 is stored.
                values[index] = 0;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color),"Gray")]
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
        /// Gets or sets the graphic line DashStyle.
        /// </summary>
        [Category("Display")]
        [DefaultValue(typeof(DashStyle), "Dash")]
        public DashStyle DashStyle { get { return _dashStyle; } set { _dashStyle = value; } }

        /// <summary>
        /// Gets or sets the OHLC Value.
        /// </summary>
        [Category("Settings")]
        [DefaultValue(OHLCEnum.Close)]
        public OHLCEnum OhlcValue { get { return ohlcValue; } set { ohlcValue = value; Reset(false); } }

        /// <summary>
        /// Gets or sets the indicator's Short name.
        /// </summary>
        [Category("Indicator")]
        [DefaultValue("Last")]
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
                // An unrenamed indicator shows the selected field, e.g. "Last(Close)". A custom
                // ShortName is shown as is.
                if (this._baseName == LastValue.baseName)
                    return string.Format("{0}({1})", LastValue.baseName, this.ohlcValue);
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
            // The base reset runs first. A full reset empties the values so they are recomputed
            // for the current interval and field.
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
        public override bool IsOverlay { get { return true; } }

        #endregion
    }
}
