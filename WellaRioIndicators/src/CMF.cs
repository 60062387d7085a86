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
    /// CMF - Chaikin Money Flow
    /// </summary>
    [Serializable]
    public class CMF : IndicatorBase
    {
        #region Definitions

        private const string baseName = "CMF";
        private const string longName = "CMF - Chaikin Money Flow";

        #endregion

        #region Private variables

        List<decimal> adValues = new List<decimal>();
        List<decimal> cmfValues = new List<decimal>();

        Color _color = Color.Red;
        int _width = 1;

        int _period = 21;
        string _baseName = baseName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the CMF class.
        /// </summary>
        public CMF()
        {
        }

        protected override void SetupValuesList()
        {
            this.indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue() { Name = CMF.baseName },
            };
            this.valuesList.Clear();
            this.valuesList.Add(cmfValues);
        }

        protected override void SetupDisplayElements()
        {
            this.indicatorValueList[0].Elements.Clear();
            this.indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, _color, _width, DashStyle.Solid, this.axis));
        }

        protected override void Compute(int index)
        {
            BarList bars = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];
            if (index < 0) return;
            if (index >= bars.Count) return;

            // Both lists grow together so adValues and cmfValues always have the same length as
            // the computed bar count.
            if (index == adValues.Count)
            {
                if (adValues.Count == adValues.Capacity)
                {
                    adValues.Capacity += 100;
                    cmfValues.Capacity += 100;
                }
                adValues.Add(0);
                cmfValues.Add(0);
            }

            // An empty bar has no money flow of its own and copies the ratio from the previous
            // bar.
            if (bars[index].IsEmpty())
            {
                if (index == 0) return;
                adValues[index] = 0;
                cmfValues[index] = cmfValues[index - 1];
                return;
            }

            // update AD values
            decimal moneyFlowVolume = AD.ComputeEQS(bars[index]);
            
            // Each slot holds that bar's own money-flow volume, not a running total, so the window
            // sums below can add them directly.
            adValues[index] = moneyFlowVolume;

            decimal cmf;

            // update CMF values
            if (index < _period)
            {
                // Before a full period exists, the numerator sums every bar from 0 to index while
                // the denominator is the volume from GetLast(index, _period), the same bars. A zero
                // volume total has no flow either and gives 0.
                decimal volume = bars.GetLast(index, _period).Sum(b => b.Volume);
                cmf = volume == 0 ? 0 : adValues.Take(index + 1).Sum() / volume;
            }
            else
            {
                // Once index reaches the period, exactly the last _period money-flow values
                // (index-_period+1 to index) are summed and divided by the same window's total
                // volume. Example: period 21 at index 30 uses bars 10..30.
                decimal volume = bars.GetLast(index, _period).Sum(b => b.Volume);
                cmf = volume == 0 ? 0 : adValues
                        .Skip(index - _period + 1)
                        .Take(_period)
                        .Sum() / volume;
            }

            cmfValues[index] = cmf;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        [XmlIgnore]
        [Category("Display")]
        [DefaultValue(typeof(Color),"Red")]
        public Color Color { get { return _color; } set { _color = value; } }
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
        /// Gets or sets the period.
        /// </summary>
        [Category("Settings")]
        [DefaultValue(21)]
        public int Period { get { return _period; } set { _period = value; Reset(false); } }

        /// <summary>
        /// Gets or sets the indicator's Short name.
        /// </summary>
        [Category("Indicator")]
        [DefaultValue("CMF")]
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
                // With the default name, the period is appended, e.g. "CMF(21)".
                if (this._baseName == CMF.baseName)
                    return string.Format("{0}({1})", CMF.baseName, this._period);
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
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;

            adValues.Clear();
            cmfValues.Clear();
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
