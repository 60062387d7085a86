/*
 * Plots monthly pivot levels, a pivot line plus three resistance and three support lines, which
 * stay flat across the bars of one month. Each new month's levels come from PP.Compute applied to
 * the previous month's bar on the baseInterval chart. Later bars in the same month copy the stored
 * levels, using the month number kept in dates to tell whether the month has changed. Eight lists
 * advance together, one slot per bar, and Compute needs index-1 filled before index. Setting
 * BaseInterval to a new value calls Reset(false), which clears every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml.Serialization;

using WellaRio.Drawing;

namespace WellaRio.Indicators
{
	[Serializable]
	public class MonthlyPP : IndicatorBase
	{
		const string baseName = "MPP";
		const string longName = "MPP - Monthly Pivot Points";
		List<decimal> ppValues = new List<decimal>();
		List<decimal> r1Values = new List<decimal>();
		List<decimal> r2Values = new List<decimal>();
		List<decimal> r3Values = new List<decimal>();
		List<decimal> s1Values = new List<decimal>();
		List<decimal> s2Values = new List<decimal>();
		List<decimal> s3Values = new List<decimal>();
		/// <summary>
		/// Holds the month number taken from each bar's dateTime when its slot is appended, used to
		/// detect a change of month.
		/// </summary>
		List<int> dates = new List<int>();
		DashStyle dashStyle;
		/// <summary>
		/// Sets the interval of the bar list that the prior month's high, low and close are read
		/// from in Compute. It is kept separate from the bars being plotted.
		/// </summary>
		int baseInterval = Bar.monthTotalMinutes;
		int backFillExtraBars = 2;
		Color ppColor = Color.Red;
		Color resistanceColor = Color.Blue;
		Color supportColor = Color.Green;
		int width = 1;
		string name = baseName;

		public MonthlyPP()
		{
		}

		#region Configuration

		[Category("Settings")]
		[DefaultValue((int)(60 * 24 * 30))]
		public override int BaseInterval
		{
			get { return baseInterval; }
			set
			{
				// Reset runs before the new value is stored, and only when the value differs, so
				// reassigning the same interval keeps the computed levels.
				if (value != baseInterval)
					this.Reset(false);

				baseInterval = value;
			}
		}

		[Category("Settings")]
		[DefaultValue(2)]
		public override int BackFillExtraBars
		{
			get { return backFillExtraBars; }
			// Setting this does not reset the stored levels.
			set { backFillExtraBars = value; }
		}

		#endregion

		protected override void SetupValuesList()
		{
			indicatorValueList = new IndicatorValue[] 
				{
					new IndicatorValue(){Name = baseName},
					new IndicatorValue(){Name = "MR1"},
					new IndicatorValue(){Name = "MR2"},
					new IndicatorValue(){Name = "MR3"},
					new IndicatorValue(){Name = "MS1"},
					new IndicatorValue(){Name = "MS2"},
					new IndicatorValue(){Name = "MS3"}
				};

			valuesList.Clear();
			valuesList.Add(ppValues);
			valuesList.Add(r1Values);
			valuesList.Add(r2Values);
			valuesList.Add(r3Values);
			valuesList.Add(s1Values);
			valuesList.Add(s2Values);
			valuesList.Add(s3Values);
		}

		protected override void SetupDisplayElements()
		{
			// Each of the seven lines sits on its own IndicatorValue entry, so all seven element
			// lists are cleared before one LineGraph is added to each.
			indicatorValueList[0].Elements.Clear();
			indicatorValueList[1].Elements.Clear();
			indicatorValueList[2].Elements.Clear();
			indicatorValueList[3].Elements.Clear();
			indicatorValueList[4].Elements.Clear();
			indicatorValueList[5].Elements.Clear();
			indicatorValueList[6].Elements.Clear();

			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, ppColor, width, dashStyle, axis));
			// The three resistance lines share resistanceColor and the three support lines share
			// supportColor; width and dash style apply to all seven.
			indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, resistanceColor, width, dashStyle, axis));
			indicatorValueList[2].Elements.Add(new LineGraph(indicatorValueList[2].Values, resistanceColor, width, dashStyle, axis));
			indicatorValueList[3].Elements.Add(new LineGraph(indicatorValueList[3].Values, resistanceColor, width, dashStyle, axis));
			indicatorValueList[4].Elements.Add(new LineGraph(indicatorValueList[4].Values, supportColor, width, dashStyle, axis));
			indicatorValueList[5].Elements.Add(new LineGraph(indicatorValueList[5].Values, supportColor, width, dashStyle, axis));
			indicatorValueList[6].Elements.Add(new LineGraph(indicatorValueList[6].Values, supportColor, width, dashStyle, axis));
		}

		protected override void Compute(int index)
		{
			BarList bars = chart[BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

			if (index < 0)
				return;

			if (index >= bars.Count)
				return;

			if (index == ppValues.Count)
			{
				// Capacity is checked on ppValues alone, then raised by 100 on all eight lists at
				// once.
				if (ppValues.Count == ppValues.Capacity)
				{
					ppValues.Capacity += 100;
					r1Values.Capacity += 100;
					r2Values.Capacity += 100;
					r3Values.Capacity += 100;
					s1Values.Capacity += 100;
					s2Values.Capacity += 100;
					s3Values.Capacity += 100;
					dates.Capacity += 100;
				}

				ppValues.Add(0);
				r1Values.Add(0);
				r2Values.Add(0);
				r3Values.Add(0);
				s1Values.Add(0);
				s2Values.Add(0);
				s3Values.Add(0);
				// The month is recorded only when a slot is first appended, so recomputing an
				// existing index keeps its earlier month.
				dates.Add(bars[index].dateTime.Month);
			}

			// Empty bars copy every level and the month from the previous bar; an empty first bar
			// keeps zeros and records no month, so the first real bar looks its levels up.
			if (bars[index].IsEmpty())
			{
				if (index == 0)
				{
					dates[0] = 0;
					return;
				}

				ppValues[index] = ppValues[index - 1];
				r1Values[index] = r1Values[index - 1];
				r2Values[index] = r2Values[index - 1];
				r3Values[index] = r3Values[index - 1];
				s1Values[index] = s1Values[index - 1];
				s2Values[index] = s2Values[index - 1];
				s3Values[index] = s3Values[index - 1];
				dates[index] = dates[index - 1];

				return;
			}

			decimal pp = 0;
			decimal r1 = 0;
			decimal r2 = 0;
			decimal r3 = 0;
			decimal s1 = 0;
			decimal s2 = 0;
			decimal s3 = 0;

			// Levels are reused only when bars are finer than a month and share the previous bar's
			// recorded month. At index 0, on a month change, or on a monthly or coarser chart,
			// they are recomputed.
			if (index != 0
					&& bars.Interval < Bar.monthTotalMinutes
					&& bars[index].dateTime.Month == dates[index - 1])
			{
				pp = ppValues[index - 1];
				r1 = r1Values[index - 1];
				r2 = r2Values[index - 1];
				r3 = r3Values[index - 1];
				s1 = s1Values[index - 1];
				s2 = s2Values[index - 1];
				s3 = s3Values[index - 1];
			}
			else
			{
				decimal high = 0;
				decimal low = 0;
				decimal close = 0;

				// Bar.ToBarTime converts the current bar's time at monthly granularity and IndexOf
				// finds that bar on the baseInterval chart; subtracting one steps to the bar
				// before it, the source of the previous month's high, low and close.
				int lastIndex = bars.chart[baseInterval].IndexOf(Bar.ToBarTime(bars[index].dateTime, Bar.monthTotalMinutes)) - 1;

				// When lastIndex is below zero, high, low and close stay zero and PP.Compute is
				// still called with them.
				if (lastIndex >= 0)
				{
					Bar lastBar = bars.chart[baseInterval][lastIndex];
					high = lastBar.High;
					low = lastBar.Low;
					close = lastBar.Close;
				}

				// PP.Compute returns all seven levels through out parameters, in the same order
				// the lists are registered.
				PP.Compute(high, low, close,
					out pp, out r1, out r2, out r3, out s1, out s2, out s3);
			}

			// Both branches end here, so every non-empty bar stores a full set of seven levels.
			ppValues[index] = pp;
			r1Values[index] = r1;
			r2Values[index] = r2;
			r3Values[index] = r3;
			s1Values[index] = s1;
			s2Values[index] = s2;
			s3Values[index] = s3;
		}

		#region Visualization

		[DefaultValue(typeof(Color), "Red")]
		[XmlIgnore]
		[Category("Display")]
		public Color PPColor
		{
			get { return ppColor; }
			set { ppColor = value; }
		}

		[XmlElement("PPColor")]
		[Browsable(false)]
		public string SerializedPPColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.ppColor, typeof(string)) as string; }
			set { this.ppColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[Category("Display")]
		[XmlIgnore]
		[DefaultValue(typeof(Color), "Blue")]
		public Color ResistanceColor
		{
			get { return resistanceColor; }
			set { resistanceColor = value; }
		}

		[XmlElement("ResistanceColor")]
		[Browsable(false)]
		public string SerializedResistanceColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.resistanceColor, typeof(string)) as string; }
			set { this.resistanceColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[Category("Display")]
		[DefaultValue(typeof(Color), "Green")]
		[XmlIgnore]
		public Color SupportColor
		{
			get { return supportColor; }
			set { supportColor = value; }
		}

		[XmlElement("SupportColor")]
		[Browsable(false)]
		public string SerializedSupportColor
		{
			get { return TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(this.supportColor, typeof(string)) as string; }
			set { this.supportColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom((string)value); }
		}

		[DefaultValue(1)]
		[Category("Display")]
		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		[Category("Display")]
		[DefaultValue(typeof(System.Drawing.Drawing2D.DashStyle), "Solid")]
		public System.Drawing.Drawing2D.DashStyle DashStyle
		{
			get { return dashStyle; }
			set { dashStyle = value; }
		}

		#endregion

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
			get { return MonthlyPP.longName; }
		}

		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				// Both branches return name, so the display name never includes a period or
				// interval.
				if (name == MonthlyPP.baseName)
					return MonthlyPP.baseName;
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

			// All eight lists, dates included, are cleared together so their lengths stay equal.
			this.ppValues.Clear();
			this.r1Values.Clear();
			this.r2Values.Clear();
			this.r3Values.Clear();
			this.s1Values.Clear();
			this.s2Values.Clear();
			this.s3Values.Clear();
			this.dates.Clear();
		}

		[XmlIgnore]
		[Browsable(false)]
		public override bool IsOverlay
		{
			get { return true; }
		}
	}
}
