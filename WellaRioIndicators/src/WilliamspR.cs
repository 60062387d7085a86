/*
 * Computes Williams %R over a window of period bars as one line series. The value is 0 when the
 * close equals the window's highest high and -100 when it equals the lowest low. Compute fills one
 * slot per bar in rising index order, copying the prior value across empty bars. Changing Period
 * calls Reset(false) to clear the list for a rebuild.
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
	public class WilliamspR : IndicatorBase
	{
		const string baseName = "%R";
		const string longName = "%R - Williams %R";
		string name = "%R";
		List<decimal> values = new List<decimal>();
		DashStyle dashStyle;
		Color color = Color.Red;
		int width = 1;
		int period = 14;

		public WilliamspR()
		{
		}

		protected override void SetupValuesList()
		{
			indicatorValueList = new IndicatorValue[] 
				{
					new IndicatorValue(){Name = baseName},
				};

			valuesList.Clear();
			valuesList.Add(values);
		}

		protected override void SetupDisplayElements()
		{
			indicatorValueList[0].Elements.Clear();

			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, color, width, dashStyle, axis));
		}

		protected override void Compute(int index)
		{
			// A BaseInterval of zero falls back to the display interval.
			BarList bars = chart[BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

			if (index < 0)
				return;

			if (index >= bars.Count)
				return;

			if (index == values.Count)
			{
				if (values.Count == values.Capacity)
					values.Capacity += 100;

				values.Add(0);
			}

			// An empty bar repeats the previous reading; an empty first bar keeps the 0 just
			// appended rather than -50.
			if (bars[index].IsEmpty())
			{
				if (index == 0)
					return;

				values[index] = values[index - 1];

				return;
			}

			// The first bar is fixed at the midpoint -50 rather than computed.
			if (index == 0)
			{
				values[index] = -50;
				return;
			}

			// The highest high and lowest low are taken from the bars that bars.GetLast returns
			// for this index and period.
			var periodBars = bars.GetLast(index, period);
			decimal minLow = periodBars.Min(b => b.Low);
			decimal maxHigh = periodBars.Max(b => b.High);

			// A flat window would divide by zero, so it yields the midpoint -50 instead.
			if (maxHigh == minLow)
			{
				values[index] = -50;
				return;
			}

			// For example, maxHigh 12, minLow 8 and close 11 give (12 - 11) / 4 × -100 = -25.
			decimal R = (maxHigh - bars[index].Close) / (maxHigh - minLow) * -100;

			values[index] = R;
		}

		#region Visualization

		[Category("Display")]
		[XmlIgnore]
		[DefaultValue(typeof(Color), "Red")]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		[Browsable(false)]
		[XmlElement("Color")]
		public string SerializedColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.color, typeof(string)) as string; }
			set { this.color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[Category("Display")]
		[DefaultValue(1)]
		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		[Category("Display")]
		[DefaultValue(typeof(DashStyle), "Solid")]
		public System.Drawing.Drawing2D.DashStyle DashStyle
		{
			get { return dashStyle; }
			set { dashStyle = value; }
		}
		#endregion

		#region Configuration

		[Category("Settings")]
		[DefaultValue(14)]
		public int Period
		{
			get { return this.period; }
			set
			{
				// A new period changes every window, so the stored values are dropped through
				// Reset(false).
				this.period = value;
				this.Reset(false);
			}
		}
		#endregion

		#region Description

		[Category("Indicator")]
		[DefaultValue("%R")]
		public override string ShortName
		{
			get { return name; }
			set { name = value; }
		}

		[Browsable(false)]
		public override string LongName
		{
			get { return WilliamspR.longName; }
		}

		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				if (name == WilliamspR.baseName)
					return string.Format("{0}({1})", WilliamspR.baseName, this.period.ToString());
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

			this.values.Clear();
		}

		[Browsable(false)]
		[XmlIgnore]
		public override bool IsOverlay
		{
			get { return false; }
		}
	}
}
