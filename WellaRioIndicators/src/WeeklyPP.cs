/*
 * Computes weekly pivot levels (a pivot, three resistances and three supports) for each bar of the
 * source bar list and draws each one as an overlay line. SetupValuesList registers seven parallel
 * decimal lists in a fixed order, SetupDisplayElements binds one line graph to each position, and
 * Compute fills one bar index at a time. Levels come from PP.Compute, fed with the high, low and
 * close of the bar one step before this bar's week start. On intraday lists, a bar with the same
 * weekday as the previous bar reuses that bar's levels. Reset(false) empties all lists so the
 * values are rebuilt from index 0.
 */
#region References
using WellaRio.Drawing;
#endregion
#region References
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
#endregion

namespace WellaRio.Indicators
{
	[Serializable]
	public class WeeklyPP : IndicatorBase
	{
		#region Constants
		private const string baseName = "WPP";
		private const string longName = "WPP - Weekly Pivot Points";
		#endregion
		#region Members
		private DashStyle dashStyle;
		/// <summary>
		/// Starts at one week of minutes, so by default each source bar spans a whole week.
		/// </summary>
		private int baseInterval = Bar.weekTotalMinutes;
		private int backFillExtraBars = 2;
		private List<decimal> ppValues = new List<decimal>();
		private List<decimal> r1Values = new List<decimal>();
		private List<decimal> r2Values = new List<decimal>();
		private List<decimal> r3Values = new List<decimal>();
		private List<decimal> s1Values = new List<decimal>();
		private List<decimal> s2Values = new List<decimal>();
		private List<decimal> s3Values = new List<decimal>();
		/// <summary>
		/// Weekday (DayOfWeek as an int) of each computed bar, kept parallel to the level lists;
		/// Compute compares it with the next bar's weekday to decide whether to recompute.
		/// </summary>
		private List<int> dates = new List<int>();
		private Color ppColor = Color.Red;
		private Color resistanceColor = Color.Blue;
		private Color supportColor = Color.Green;
		private int width = 1;
		private string name = "WPP";
		#endregion
		#region Constructor
		public WeeklyPP()
		{
			
		}
		#endregion
		#region Properties

		#region Settings
		/// <summary>
		/// 10080 minutes is seven days. Changing the interval clears computed values before storing
		/// it, because they were taken from a different bar list.
		/// </summary>
		[DefaultValue(10080)]
		[Category("Settings")]
		public override int BaseInterval
		{
			get
			{
				return baseInterval;
			}

			set
			{
				if (value != baseInterval)
					Reset(false);

				baseInterval = value;
			}
		}

		[DefaultValue(2)]
		[Category("Settings")]
		public override int BackFillExtraBars
		{
			get
			{
				return backFillExtraBars;
			}

			set
			{
				backFillExtraBars = value;
			}
		}
		#endregion
		#region Display


		[Category("Display")]
		[XmlIgnore]
		[DefaultValue(typeof(Color), "Red")]
		public Color PPColor
		{
			get
			{
				return ppColor;
			}

			set
			{
				ppColor = value;
			}
		}

		/// <summary>
		/// PPColor is skipped by XML serialization. This string form from the Color type converter,
		/// such as "Red", is stored under the PPColor element instead and converted back on load.
		/// </summary>
		[XmlElement("PPColor")]
		[Browsable(false)]
		public string SerializedPPColor
		{
			get
			{
				return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(ppColor, typeof(string));
			}
			set
			{
				ppColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
			}
		}

		[Category("Display")]
		[DefaultValue(typeof(Color), "Blue")]
		[XmlIgnore]
		public Color ResistanceColor
		{
			get
			{
				return resistanceColor;
			}

			set
			{
				resistanceColor = value;
			}
		}

		/// <summary>
		/// The same string round trip, for ResistanceColor.
		/// </summary>
		[XmlElement("ResistanceColor")]
		[Browsable(false)]
		public string SerializedResistanceColor
		{
			get
			{
				return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(resistanceColor, typeof(string));
			}
			set
			{
				resistanceColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
			}
		}

		[Category("Display")]
		[DefaultValue(typeof(Color), "Green")]
		[XmlIgnore]
		public Color SupportColor
		{
			get
			{
				return supportColor;
			}

			set
			{
				supportColor = value;
			}
		}

		/// <summary>
		/// The same string round trip, for SupportColor.
		/// </summary>
		[XmlElement("SupportColor")]
		[Browsable(false)]
		public string SerializedSupportColor
		{
			get
			{
				return (string)TypeDescriptor.GetConverter(typeof(Color)).ConvertTo(supportColor, typeof(string));
			}
			set
			{
				supportColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFrom(value);
			}
		}

		[DefaultValue(1)]
		[Category("Display")]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		[Category("Display")]
		[DefaultValue(typeof(DashStyle), "Solid")]
		public DashStyle DashStyle
		{
			get
			{
				return dashStyle;
			}
			set
			{
				dashStyle = value;
			}
		}
		#endregion

		#region Indicator
		[Category("Indicator")]
		[DefaultValue("WPP")]
		public override string ShortName
		{
			get
			{
				return name;
			}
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

		/// <summary>
		/// Returns the short name as set, "WPP" by default, with no parameter suffix.
		/// </summary>
		[Browsable(false)]
		public override string DisplayName
		{
			get
			{
				if (name != baseName)
					return name;

				return baseName;
			}
		}

		#endregion

		#endregion
		#region Methods

		#region Protected methods

		/// <summary>
		/// Position i of indicatorValueList pairs with position i of valuesList: 0 is the pivot,
		/// 1–3 the resistances, 4–6 the supports. SetupDisplayElements picks colors by these
		/// positions, so both orders must change together.
		/// </summary>
		protected override void SetupValuesList()
		{
			indicatorValueList = new IndicatorValue[] 
			{ 
				new IndicatorValue() { Name = baseName },  
				new IndicatorValue() { Name = "WR1" },  
				new IndicatorValue() { Name = "WR2" },  
				new IndicatorValue() { Name = "WR3" },  
				new IndicatorValue() { Name = "WS1" },  
				new IndicatorValue() { Name = "WS2" },  
				new IndicatorValue() { Name = "WS3" },  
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
			// Clearing first keeps repeated setup from stacking duplicate graphs.
			indicatorValueList[0].Elements.Clear();
			indicatorValueList[1].Elements.Clear();
			indicatorValueList[2].Elements.Clear();
			indicatorValueList[3].Elements.Clear();
			indicatorValueList[4].Elements.Clear();
			indicatorValueList[5].Elements.Clear();
			indicatorValueList[6].Elements.Clear();

			indicatorValueList[0].Elements.Add(new LineGraph(indicatorValueList[0].Values, ppColor, width, dashStyle, axis));
			// All three resistance lines share one color, and all three support lines share
			// another.
			indicatorValueList[1].Elements.Add(new LineGraph(indicatorValueList[1].Values, resistanceColor, width, dashStyle, axis));
			indicatorValueList[2].Elements.Add(new LineGraph(indicatorValueList[2].Values, resistanceColor, width, dashStyle, axis));
			indicatorValueList[3].Elements.Add(new LineGraph(indicatorValueList[3].Values, resistanceColor, width, dashStyle, axis));
			indicatorValueList[4].Elements.Add(new LineGraph(indicatorValueList[4].Values, supportColor, width, dashStyle, axis));
			indicatorValueList[5].Elements.Add(new LineGraph(indicatorValueList[5].Values, supportColor, width, dashStyle, axis));
			indicatorValueList[6].Elements.Add(new LineGraph(indicatorValueList[6].Values, supportColor, width, dashStyle, axis));
		}

		protected override void Compute(int index)
		{
			// A BaseInterval of 0 falls back to the bars of the display interval.
			BarList bars = chart[BaseInterval == 0 ? this.DisplayInterval : this.BaseInterval];

			if (index < 0)
				return;

			if (index >= bars.Count)
				return;

			// Indices must arrive in order. A new index equal to the current count gets a zero
			// placeholder in every list, while a larger index would make the list indexers below
			// throw.
			if (index == ppValues.Count)
			{
				// All eight lists grow their capacity together, in steps of 100.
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

				ppValues.Add(0.0m);
				r1Values.Add(0.0m);
				r2Values.Add(0.0m);
				r3Values.Add(0.0m);
				s1Values.Add(0.0m);
				s2Values.Add(0.0m);
				s3Values.Add(0.0m);
				dates.Add((int)bars[index].dateTime.Date.DayOfWeek);
			}

			// An empty bar carries forward the previous bar's levels and weekday; at index 0 it
			// keeps the zero placeholders.
			if (bars[index].IsEmpty())
			{
				if (index == 0)
					return;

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

			decimal pp = 0m;
			decimal r1 = 0m;
			decimal r2 = 0m;
			decimal r3 = 0m;
			decimal s1 = 0m;
			decimal s2 = 0m;
			decimal s3 = 0m;

			// Intraday example: of two consecutive Monday bars, the second copies the first's
			// levels, and the first Tuesday bar recomputes. Weekly or longer lists recompute every
			// bar.
			if (index != 0 && bars.Interval < Bar.weekTotalMinutes && (int)bars[index].dateTime.Date.DayOfWeek == dates[index-1])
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
				decimal high = 0m;
				decimal low = 0m;
				decimal close = 0m;
				Bar bar;

				// Finds this bar's week in the source bars and steps back one to reach the
				// prior week; if the week is not found or is the first, the result is below zero.
				int previousIndex = bars.IndexOf(Bar.ToBarTime(bars[index].dateTime, Bar.weekTotalMinutes)) - 1;

				// With no prior bar, high, low and close stay 0 and PP.Compute still runs on those
				// zeros.
				if (previousIndex >= 0)
				{
					bar = bars[previousIndex];
					high = bar.High;
					low = bar.Low;
					close = bar.Close;
				}

				PP.Compute(high, low, close, out pp, out r1, out r2, out r3, out s1, out s2, out s3);
			}

			ppValues[index] = pp;
			r1Values[index] = r1;
			r2Values[index] = r2;
			r3Values[index] = r3;
			s1Values[index] = s1;
			s2Values[index] = s2;
			s3Values[index] = s3;
		}
		#endregion

		#region Public methods

		#region IIndicator implementation
		[Browsable(false)]
		[XmlIgnore]
		public override bool IsOverlay
		{
			get { return true; }
		}

		/// <summary>
		/// With onlyDisplay only the base reset runs. Otherwise all eight lists are emptied
		/// together, so they stay parallel and Compute restarts at index 0.
		/// </summary>
		public override void Reset(bool onlyDisplay)
		{
			base.Reset(onlyDisplay);

			if (onlyDisplay)
				return;

			ppValues.Clear();
			r1Values.Clear();
			r2Values.Clear();
			r3Values.Clear();
			s1Values.Clear();
			s2Values.Clear();
			s3Values.Clear();
			dates.Clear();
		}
		#endregion

		#endregion

		#endregion
	}
}
