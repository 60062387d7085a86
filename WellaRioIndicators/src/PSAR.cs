/*
 * Computes a Parabolic SAR, one stop value per bar, drawn as dots. Alongside the SAR, each bar
 * stores the acceleration factor, the extreme point and the trend direction, because the next bar
 * starts from all four. Compute(int) seeds this state from the first bar, advances the SAR through
 * the private Compute, and flips the trend when the new SAR crosses into the bar's range. Alfa
 * serves both as the starting factor and as the step it grows by, capped at MaximumAlfa.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using WellaRio.Drawing;
using System.Xml.Serialization;

namespace WellaRio.Indicators
{
    [Serializable]
    public class PSAR : IndicatorBase
    {
        private const string baseName = "PSAR";
        private const string longName = "PSAR - Parabolic SAR";
        #region FIELDS
        private List<decimal> values = new List<decimal>();
        /// <summary>
        /// Per-bar acceleration factor, extreme point and trend direction. These lists grow, copy
        /// and clear in step with values.
        /// </summary>
        private List<float> alfaValues = new List<float>();
        private List<decimal> epValues = new List<decimal>();
        private List<bool> isLongValues = new List<bool>();

        private Color color = Color.LightBlue;

        private float alfa = 0.02f;
        private float maximumAlfa = 0.2f;

        private string name = "PSAR";
        #endregion

        public PSAR() { }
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
            indicatorValueList[0].Elements.Add( new DottedGraph(indicatorValueList[0].Values,color,axis));
        }

        protected override void Compute(int index)
        {
            BarList barList = this.chart[this.BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

            if (index < 0)
            {
                return;
            }

            if (index >= barList.Count)
            {
                return;
            }

            // Slots are added only at index Count, so bars must arrive in ascending order. All
            // four lists grow together.
            if (index == values.Count)
            {
                if (values.Count == values.Capacity)
                {
                    values.Capacity += 100;
                    alfaValues.Capacity += 100;
                    epValues.Capacity += 100;
                    isLongValues.Capacity += 100;
                }
                values.Add(0);
                alfaValues.Add(0);
                epValues.Add(0);
                isLongValues.Add(false);
            }

            // An empty bar carries the whole previous state forward. An empty first bar leaves the
            // placeholders in place.
            if (barList[index].IsEmpty() == true)
            {
                if (index == 0)
                {
                    return;
                }

                values[index] = values[index - 1];
                alfaValues[index] = alfaValues[index - 1];
                epValues[index] = epValues[index - 1];
                isLongValues[index] = isLongValues[index - 1];
                return;
            }

            if (index == 0)
            {
                // The first bar's direction comes from the sign of Gain, with zero counting as
                // long. A long trend starts with the SAR at the bar's low and the extreme point at
                // its high; a short trend starts the other way round.
                bool isLong = (barList[index].Gain >= 0);

                epValues[index] = (isLong ? barList[index].High : barList[index].Low);
                alfaValues[index] = alfa;
                values[index] = (isLong ? barList[index].Low : barList[index].High);
                isLongValues[index] = isLong;
                return;
            }
            bool lastIsLong = isLongValues[index-1];
            float lastAlfa = alfaValues[index - 1];
            decimal lastEP = epValues[index - 1];

            // lastAlfa and lastEP are copies of the previous bar's state. The call may raise them,
            // and afterwards they become this bar's state.
            decimal currentValue = Compute(barList[index].Close, ref lastAlfa, ref lastEP, values[index-1], lastIsLong);

           
            
            // A long trend switches when the SAR rises above the bar's low. A short trend switches
            // when the SAR falls below the bar's high.
            bool isSwitched=(lastIsLong?(currentValue>barList[index].Low):(currentValue<barList[index].High));

            if (isSwitched)
            {
                // On a switch the factor restarts at Alfa, and the extreme point becomes this
                // bar's high or low for the new direction. The SAR is then recomputed from the
                // previous SAR and clamped so that it sits at or below the low for a long trend,
                // or at or above the high for a short one.
                lastIsLong = !lastIsLong;
                lastAlfa = alfa;
                lastEP = (lastIsLong?barList[index].High: barList[index].Low);
                currentValue = Compute(barList[index].Close, ref lastAlfa, ref lastEP, values[index - 1],lastIsLong);

                // adjust next value
                currentValue = (lastIsLong ? Math.Min(currentValue, barList[index].Low) : Math.Max(currentValue, barList[index].High));
            }
            values[index] = currentValue;
            alfaValues[index] = lastAlfa;
            epValues[index] = lastEP;
            isLongValues[index] = lastIsLong;
        }

        /// <summary>
        /// When value moves past the extreme point in the trend's direction, the extreme point
        /// takes that value and the factor rises by the Alfa step, up to MaximumAlfa. The parameter
        /// alfa hides the field, which is read here as this.alfa. Example, long: last SAR 100, EP
        /// 110, factor 0.02 and value 112 give EP 112, factor 0.04 and SAR 100 + 0.04 × 12 =
        /// 100.48.
        /// </summary>
        private decimal Compute(decimal value,ref float alfa,ref decimal EP,decimal lastSAR,bool isLong)
        {
            if ((isLong && value > EP) || (!isLong && value < EP))
            {
                EP = value;
                alfa = (float) Math.Min(alfa + this.alfa, maximumAlfa);
            }
            return lastSAR + (decimal)alfa * (EP-lastSAR);
        }
        // public
        [Category("Display")]
        [XmlIgnore]
        [DefaultValue(typeof(Color), "LightBlue")]
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                
            }
        }
        [XmlElement("Color")]
        [Browsable(false)]
        public string SerializedColor
        {
            get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(color, typeof(string)) as string; }
            set { color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value); }
        }
        
        [DefaultValue(0.02f)]
        [Category("Settings")]
        public float Alfa
        {
            get { return alfa; }
            set
            {
                alfa = value;
                // Every stored factor derives from the step, so all state is cleared.
                Reset(false);
            }
        }
        [DefaultValue(0.2f)]
        [Category("Settings")]
        public float MaximumAlfa
        {
            get { return maximumAlfa; }
            set
            {
                maximumAlfa = value;
                Reset(false);
            }
        }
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
            // The default name shows the step and then the cap after PSAR.
            get { return (name != baseName ? name : string.Format("{0}({1},{2})",baseName,alfa,maximumAlfa)); }
        }

        /// <summary>
        /// All four lists are cleared together unless only the display is being reset.
        /// </summary>
        public override void Reset(bool onlyDisplay)
        {
            base.Reset(onlyDisplay);
            if (onlyDisplay)
                return;
            values.Clear();
            alfaValues.Clear();
            epValues.Clear();
            isLongValues.Clear();
        }
        [XmlIgnore, Browsable(false)]
        public override bool IsOverlay
        {
            get { return true; }
        }
    }
}
