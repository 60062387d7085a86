/*
 * Draws a moving average of closes with an upper and a lower envelope set a fixed percentage above
 * and below it. Three parallel lists, one slot per bar, are registered in SetupValuesList, and all
 * three lines are attached to the first IndicatorValue in SetupDisplayElements. Compute fills them
 * index by index and uses the previous average for both the EMA and the rolling SMA, so earlier
 * indexes must be done first. Period, Deviation and MAType each call Reset(false), which clears
 * all three lists so they are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;

using WellaRio.Drawing;

namespace WellaRio.Indicators
{
	[Serializable]
	public class MAE : IndicatorBase
	{
		public enum MATypeEnum
		{
			EMA,
			SMA
		}

		const string baseName = "MAE";
		const string longName = "MAE - Moving Avarage Envelopes";
		/// <summary>
		/// values, upperValues and lowerValues are kept the same length; each is appended to and
		/// cleared together with the others.
		/// </summary>
		List<decimal> values = new List<decimal>();
		List<decimal> upperValues = new List<decimal>();
		List<decimal> lowerValues = new List<decimal>();
		DashStyle maDashStyle;
		DashStyle envelopesDashStyle;
		Color maColor = Color.Blue;
		Color envelopesColor = Color.Red;
		int maWidth = 1;
		int envelopesWidth = 1;
		int period = 9;
		/// <summary>
		/// This is a percentage: 3 places each envelope 3% of the average away from it.
		/// </summary>
		double deviation = 3;
		MATypeEnum maType = MATypeEnum.EMA;
		string name = baseName;

		public MAE()
		{
		}

		protected override void SetupValuesList()
		{
			indicatorValueList = new IndicatorValue[] 
				{
					new IndicatorValue(){Name = baseName},
					new IndicatorValue(){Name = "Upper envelope"},
					new IndicatorValue(){Name = "Lower envelope"}
				};

			valuesList.Clear();
			valuesList.Add(values);
			valuesList.Add(upperValues);
			valuesList.Add(lowerValues);
		}

		protected override void SetupDisplayElements()
		{
			indicatorValueList[0].Elements.Clear();

			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, maColor, maWidth, maDashStyle, axis));
			// Both envelope lines go onto element list 0, alongside the average, rather than onto
			// their own IndicatorValue entries.
			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[1].Values, envelopesColor, envelopesWidth, envelopesDashStyle, axis));
			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[2].Values, envelopesColor, envelopesWidth, envelopesDashStyle, axis));
		}

		protected override void Compute(int index)
		{
			BarList bars = chart[BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

			if (index < 0)
				return;

			if (index >= bars.Count)
				return;

			if (index == values.Count)
			{
				// Only the average list's capacity is checked, but all three are raised by 100
				// together so they stay in step.
				if (values.Count == values.Capacity)
				{
					values.Capacity += 100;
					upperValues.Capacity += 100;
					lowerValues.Capacity += 100;
				}

				values.Add(0);
				upperValues.Add(0);
				lowerValues.Add(0);
			}

			// An empty bar repeats the previous three values; an empty first bar leaves the zeros
			// just appended.
			if (bars[index].IsEmpty())
			{
				if (index == 0)
					return;

				values[index] = values[index - 1];
				upperValues[index] = upperValues[index - 1];
				lowerValues[index] = lowerValues[index - 1];

				return;
			}

			if (index == 0)
			{
				// The first real bar seeds the average with its own close. For example, close 100
				// and Deviation 3 give dev 3, lower 97 and upper 103.
				decimal valueIndex = bars[0].Close;
				values[index] = valueIndex;
				decimal dev = valueIndex * (decimal)deviation / 100;
				lowerValues[index] = valueIndex - dev;
				upperValues[index] = valueIndex + dev;

				return;
			}

			// Before a full Period of bars exists, the SMA option averages all closes from bar 0
			// to index. For example, index 3 averages four closes.
			if (index < Period)
			{
				decimal valueIndex;

				if (maType == MATypeEnum.EMA)
				{
					valueIndex = EMA.Compute(values[index - 1], bars[index].Close, Period);
					values[index] = valueIndex;
				}
				else
				{
					valueIndex = SMA.Compute(bars.Select(b => b.Close).Take(index + 1).ToArray());
					values[index] = valueIndex;
				}

				decimal dev = valueIndex * (decimal)deviation / 100;
				lowerValues[index] = valueIndex - dev;
				upperValues[index] = valueIndex + dev;

				return;
			}

			decimal valueIndex2;

			if (maType == MATypeEnum.EMA)
			{
				// The EMA path is the same before and after the first Period bars; only the SMA
				// switches to the rolling form.
				valueIndex2 = EMA.Compute(values[index - 1], bars[index].Close, Period);
				values[index] = valueIndex2;
			}
			else
			{
				// The rolling SMA takes in the new close and drops the one leaving the window.
				valueIndex2 = SMA.Compute(values[index - 1], bars[index].Close,
					bars[index - Period].Close, Period);

				values[index] = valueIndex2;
			}

			// Deviation is converted from double to decimal before scaling, so the envelopes widen
			// and narrow in proportion to the average.
			decimal dev2 = valueIndex2 * (decimal)deviation / 100;
			lowerValues[index] = valueIndex2 - dev2;
			upperValues[index] = valueIndex2 + dev2;
		}

		[XmlIgnore]
		[Category("Display")]
		[DefaultValue(typeof(Color), "Blue")]
		public Color MAColor
		{
			get { return maColor; }
			set { maColor = value; }
		}

		[XmlElement("MAColor")]
		[Browsable(false)]
		public string SerializedMAColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.maColor, typeof(string)) as string; }
			set { this.maColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[XmlIgnore]
		[Category("Display")]
		[DefaultValue(typeof(Color), "Red")]
		public Color EnvelopesColor
		{
			get { return envelopesColor; }
			set { envelopesColor = value; }
		}

		[Browsable(false)]
		[XmlElement("EnvelopesColor")]
		public string SerializedEnvelopesColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.envelopesColor, typeof(string)) as string; }
			set { this.envelopesColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[Category("Display")]
		[DefaultValue(1)]
		public int MAWidth
		{
			get { return maWidth; }
			set { maWidth = value; }
		}

		[Category("Display")]
		[DefaultValue(1)]
		public int EnvelopesWidth
		{
			get { return envelopesWidth; }
			set { envelopesWidth = value; }
		}

		[Category("Display")]
		[DefaultValue(typeof(System.Drawing.Drawing2D.DashStyle), "Solid")]
		public System.Drawing.Drawing2D.DashStyle MADashStyle
		{
			get { return maDashStyle; }
			set { maDashStyle = value; }
		}

		[Category("Display")]
		[DefaultValue(typeof(System.Drawing.Drawing2D.DashStyle), "Solid")]
		public System.Drawing.Drawing2D.DashStyle EnvelopesDashStyle
		{
			get { return envelopesDashStyle; }
			set { envelopesDashStyle = value; }
		}

		[Category("Settings")]
		[DefaultValue(9)]
		public int Period
		{
			get { return this.period; }
			set
			{
				// Changing Period discards stored values, because each one depends on the previous
				// value computed with the old period.
				this.period = value;
				this.Reset(false);
			}
		}

		[Category("Settings")]
		[DisplayName("Percent Deviation")]
		[DefaultValue(3.0)]
		public double Deviation
		{
			get { return this.deviation; }
			set
			{
				// Deviation is applied to every bar in Compute, so changing it also clears all
				// stored values for recomputation.
				this.deviation = value;
				this.Reset(false);
			}
		}

		[Category("Settings")]
		[DefaultValue(MATypeEnum.EMA)]
		public MATypeEnum MAType
		{
			get { return this.maType; }
			set
			{
				this.maType = value;
				this.Reset(false);
			}
		}

		#region Description

		[Category("Indicator")]
		[DefaultValue(baseName)]
		public override string ShortName
		{
			get { return name; }
			set { name = value; }
		}

		[Browsable(false)]
		public override string LongName
		{
			get { return MAE.longName; }
		}

		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				if (name == MAE.baseName)
					return string.Format("{0}({1})", MAE.baseName, this.period.ToString());
				else
					return name;
			}
		}

		#endregion

		public override void Reset(bool onlyDisplay)
		{
			base.Reset(onlyDisplay);

			if (onlyDisplay)
				return;

			// A full reset clears all three lists together, keeping their lengths equal.
			this.values.Clear();
			this.upperValues.Clear();
			this.lowerValues.Clear();
		}

		[XmlIgnore]
		[Browsable(false)]
		public override bool IsOverlay
		{
			get { return true; }
		}
	}
}
