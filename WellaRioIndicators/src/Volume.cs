/*
 * Copies each bar's traded volume into a per-bar list and draws it as Khaki vertical bars. Slots
 * are appended in index order, and an empty bar repeats the previous volume.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using WellaRio.Drawing;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    [Serializable]
    public class Volume : IndicatorBase
    {
        private const string baseName = "Vol";
        private const string longName = "Traded Volume";
        #region FIELDS
        private List<decimal> values = new List<decimal>();

        private string name = "Vol";
        #endregion

        public Volume() { }
        protected override void SetupValuesList()
        {

            indicatorValueList = new IndicatorValue[] { new IndicatorValue() { Name = baseName } };
            valuesList.Clear();
            valuesList.Add(values);
        }
        protected override void SetupDisplayElements()
        {
            // first clear the list
            indicatorValueList[0].Elements.Clear();
            indicatorValueList[0].Elements.Add(new VerticalBars(indicatorValueList[0].Values, Color.Khaki,false,axis));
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

            // A slot is appended only when index equals Count, so indexes must arrive in ascending
            // order. Capacity grows in steps of 100.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                {
                    values.Capacity += 100;
                }
                values.Add(0);
            }

            // An empty bar repeats the previous volume. An empty first bar keeps the 0
            // placeholder.
            if (barList[index].IsEmpty() == true)
            {
                if (index == 0)
                {
                    return;
                }

                values[index] = values[index - 1];
                return;
            }
            // No earlier value is needed here, so every non-empty bar, including index 0, takes
            // its own volume.
            values[index] = barList[index].Volume;
        }

        // public
        [DefaultValue(baseName)]
        [Category("Indicator")]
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
            // Both branches yield the value of name, so DisplayName always equals ShortName.
            get { return (name != baseName ? name : baseName); }
        }

        public override void Reset(bool onlyDisplay)
        {
            // The stored volumes are cleared unless only the display is being reset.
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;
            values.Clear();
        }
        [XmlIgnore, Browsable(false)]
        public override bool IsOverlay
        {
            get { return false; }
        }
    }
}
