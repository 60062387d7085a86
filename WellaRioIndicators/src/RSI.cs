/*
 * Computes the Relative Strength Index of a chart's bars as a single line that is not an overlay.
 * Compute(int) is called once per bar in ascending index order. Next to the result it keeps
 * running lists of average gain and average loss. It seeds them with a simple average over the
 * first Period bars and then advances them every bar through EMA.Compute, and GetRSI turns the two
 * averages into a value from 0 to 100. Setting Period or calling Reset(false) clears all three
 * lists.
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
    public class RSI : IndicatorBase
    {
        #region Constants

        private const string baseName = "RSI";
        private const string longName = "RSI - Relative Strength Index";

        #endregion

        #region PrivateVariables

        /// <summary>
        /// New slots start at 50, so bars before the first full period read as neutral.
        /// </summary>
        private List<decimal> values = new List<decimal>();

        /// <summary>
        /// Average gain and average loss per bar index. Each slot is the input to the next bar's
        /// EMA step.
        /// </summary>
        private List<decimal> movAvgUp = new List<decimal>();
        private List<decimal> movAvgDown = new List<decimal>();

        private Color color = Color.Red;
        private int width = 1;
        private int period = 9;

        private string name = "RSI";

        #endregion

        #region Constructor

        public RSI()
        {
        }

        #endregion

        #region Calculate Methods

        protected override void SetupValuesList()
        {
            indicatorValueList = new IndicatorValue[]
            {
                new IndicatorValue{Name = baseName}
            };

            valuesList.Clear();
            valuesList.Add(values);
        }

        protected override void SetupDisplayElements()
        {
            indicatorValueList[0].Elements.Clear();

            indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, color, width, DashStyle.Solid, axis));
        }

        protected override void Compute(int index)
        {
            // A BaseInterval of 0 selects the bars of the display interval.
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

            // On the first visit to this index, the slot is appended as averages 0 and RSI 50. The
            // capacity of all three lists grows in steps of 100.
            if (index == values.Count)
            {
                if (movAvgUp.Count == movAvgUp.Capacity)
                {
                    movAvgUp.Capacity += 100;
                    movAvgDown.Capacity += 100;
                    values.Capacity += 100;
                }

                movAvgUp.Add(0);
                movAvgDown.Add(0);
                values.Add(50);
            }

            // An empty bar copies the previous slot; an empty first bar keeps the initial 0, 0 and
            // 50.
            if (bars[index].IsEmpty())
            {
                //Make empty values.
                if (index == 0) return;

                movAvgUp[index] = movAvgUp[index - 1];
                movAvgDown[index] = movAvgDown[index - 1];
                values[index] = values[index - 1];

                return;
            }

			// Until Period bars are available there is no average yet, so the slot keeps averages
			// of 0 and an RSI of 50.
			if (index < Period - 1)
			{
				return;
			}

            if (index == Period - 1)
            {
                // Seed step: a plain average over bars 0 to Period-1, where positive Gain counts
                // as up and negated negative Gain counts as down. Example with Period 3 and gains
                // 2, -1 and 3: U = 5/3, D = 1/3, so RSI = 100 - 100/6 ≈ 83.33.
                var U = bars.Take(Period).Select(b => Math.Max(0, b.Gain)).Sum() / Period;

                movAvgUp[index] = U;

                var D = bars.Take(Period).Select(b => Math.Max(0, -b.Gain)).Sum() / Period;

                movAvgDown[index] = D;

                values[index] = GetRSI(U, D);
            }
            else
            {
                // After the seed, each average is advanced by EMA.Compute from the previous slot,
                // so slot index-1 must already be filled.
                var U = EMA.Compute(movAvgUp[index - 1], Math.Max(0, bars[index].Gain), Period);

                movAvgUp[index] = U;

                var D = EMA.Compute(movAvgDown[index - 1], Math.Max(0, -bars[index].Gain), Period);

                movAvgDown[index] = D;

                values[index] = GetRSI(U, D);
            }
        }

        /// <summary>
        /// Uses 100 - 100/(1 + U/D). A zero average loss returns 100 directly, which avoids
        /// dividing by zero; this also covers U and D both being 0.
        /// </summary>
        private decimal GetRSI(decimal U, decimal D)
        {
            if (D == 0)
            {
                return 100;
            }
            else
            {
                var rsi = 100 - 100 / (1 + U / D);

                return rsi;
            }
        }

        #endregion

        #region Properties

        [XmlIgnore]
        [DefaultValue(typeof(Color), "Red")]
        [Category("Display")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        [Browsable(false)]
        [XmlElement("Color")]
        public string SerializedColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(color, typeof(string)) as string; }
            set { color = (Color)(TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value)); }
        }

        [Category("Display")]
        [DefaultValue(1)]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        [Category("Settings")]
        [DefaultValue(9)]
        public int Period
        {
            get { return period; }
            // Every assignment clears the computed values, even one that sets the same period
            // again.
            set { period = value; Reset(false); }
        }

        [DefaultValue("RSI")]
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
                // An empty name falls back to "RSI", a custom name is shown unchanged, and the
                // default name gets the period appended, for example "RSI(9)".
                if (string.IsNullOrEmpty(name))
                    return baseName;
                else if (name != baseName)
                    return name;
                else
                    return string.Format("{0}({1})", baseName, period);
            }
        }

        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);

            // With onlyDisplay set to true the values are kept; otherwise the result and both
            // average lists are emptied together.
            if (onlyDisplay == true) return;

            values.Clear();

            movAvgUp.Clear();
            movAvgDown.Clear();
        }


        [XmlIgnore]
        [Browsable(false)]
        public override bool IsOverlay
        {
            get { return false; }
        }

        #endregion
    }
}
