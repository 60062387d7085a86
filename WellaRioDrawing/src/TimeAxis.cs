/*
 * Renders the time scale under the chart into a cached bitmap. On the first Paint after Reset,
 * Recalc measures a sample label and the displayed bars to choose which label granularities fit.
 * PaintToCache then draws up to two rows of labels, and PaintLoop walks boundary times from the
 * axis start to its end. SetToInterval and AddInterval find and step those boundaries and are also
 * used by TimeLines. Reset clears the cache and all choices, so any change to size or data shows
 * only after a Reset.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;


namespace WellaRio.Drawing
{
	public class TimeAxis : IDrawableElement
	{
		Rectangle axisArea;
		Color backColor;
		Color axisColor;
		Font font;

		Brush brush;
		Brush backBrush;
		Pen axisPen;

		int labelCount;
		bool drawYears;
		bool drawMonths;
		bool drawWeeks;
		bool drawDays;
		bool drawHours;
		bool drawHalfHours;
		bool drawTenMinutes;
		bool skipEndSessionHour;
		TimeSpan endSessionHour;

		Image cache;

		public TimeAxis(Rectangle axisArea, Axis axis,  
			Color foreColor, Color backColor, Color axisColor, Font font)
		{
			this.axisArea = axisArea;
			this.Axis = axis;
			this.Color = foreColor;
			this.backColor = backColor;
			this.axisColor = axisColor;
			this.font = font;
			Reset();
		}

		#region IElement Members

		public Axis Axis { get; set; }

		public Color Color { get; set; }

		#endregion

		void Recalc(Graphics g)
		{
			// A non-zero labelCount marks the choices as made; Reset sets it back to zero.
			if (labelCount != 0) 
				return;

			// Intervals of 10 minutes or less also run the next block, which recomputes the count
			// and may set further flags; PaintToCache's else-if chain gives the finest flag
			// priority.
			if (Axis.barList.Interval <= 10)
			{
				SizeF labelSize = g.MeasureString(DateTime.MinValue.Add(new TimeSpan(10, 0, 0))
					.ToShortTimeString(), font);
				// Labels are spaced at 1.2 times a sample label's width; a 40-pixel label on a
				// 480-pixel axis gives 480/48 = 10 labels.
				labelCount = Axis.r.Width / (int)(labelSize.Width * 1.2);
				// Counts the distinct clock hours among the displayed bars; ten-minute ticks need
				// six labels per hour, and half-hours need two.
				int barCountFor1Hour = Axis.DisplayedList.Select(b => b.dateTime.Date.AddHours(b.dateTime.Hour)).Distinct().Count();
				if (barCountFor1Hour * 6 <= labelCount)
					drawTenMinutes = true;
				else 
					if (barCountFor1Hour * 2 <= labelCount)
					drawHalfHours = true;
				else 
					if (barCountFor1Hour <= labelCount)
					drawHours = true;
				drawDays = true;
			}
			if (Axis.barList.Interval <= 30)
			{
				SizeF labelSize = g.MeasureString(DateTime.MinValue.Add(new TimeSpan(10, 0, 0))
					.ToShortTimeString(), font);
				labelCount = Axis.r.Width / (int)(labelSize.Width * 1.2);
				int barCountFor1Hour = Axis.DisplayedList.Select(b => b.dateTime.Date.AddHours(b.dateTime.Hour)).Distinct().Count();
				if (barCountFor1Hour * 2 <= labelCount)
					drawHalfHours = true;
				else if (barCountFor1Hour <= labelCount)
					drawHours = true;
				drawDays = true;
			}
			else if (Axis.barList.Interval <= 60)
			{
				SizeF labelSize = g.MeasureString(DateTime.MinValue.Add(new TimeSpan(10, 0, 0))
					.ToShortTimeString(), font);
				labelCount = Axis.r.Width / (int)(labelSize.Width * 1.2);
				int barCountFor1Hour = Axis.DisplayedList.Select(b => b.dateTime.Date.AddHours(b.dateTime.Hour)).Distinct().Count();
				if (barCountFor1Hour <= labelCount)
					drawHours = true;
				drawDays = true;
			}
			else if (Axis.barList.Interval == WellaRio.Bar.dayTotalMinutes)
			{
				SizeF labelSize = g.MeasureString(new DateTime(2000, 10, 20).ToString(TimeFormat.VeryShortDatePattern),
					font);
				labelCount = Axis.r.Width / (int)(labelSize.Width * 1.2);
				int barCount = Axis.DisplayedList.Count;
				int barCountInMonth = Axis.DisplayedList.Select(b => b.dateTime.Year * 100 + b.dateTime.Month)
					.Distinct().Count();
				// Daily bars get a label per bar if all fit, otherwise one per calendar month if
				// those fit; the year row is always requested.
				if (barCount <= labelCount)
					drawDays = true;
				else if (barCountInMonth <= labelCount)
					drawMonths = true;
				drawYears = true;
			}
			else if (Axis.barList.Interval == WellaRio.Bar.weekTotalMinutes)
			{
				SizeF labelSize = g.MeasureString(new DateTime(2000, 10, 20).ToString(TimeFormat.VeryShortDatePattern),
					font);
				labelCount = Axis.r.Width / (int)(labelSize.Width * 1.2);
				int barCount = Axis.DisplayedList.Count;
				int barCountInMonth = Axis.DisplayedList.Select(b => b.dateTime.Year * 100 + b.dateTime.Month)
					.Distinct().Count();
				if (barCount <= labelCount)
					drawWeeks = true;
				else if (barCountInMonth <= labelCount)
					drawMonths = true;
				drawYears = true;
			}
			else // monthly
			{
				SizeF labelSize = g.MeasureString(new DateTime(2000, 10, 20).ToString(TimeFormat.VeryShortDatePattern),
					font);
				labelCount = Axis.r.Width / (int)(labelSize.Width * 1.2);
				int barCount = Axis.DisplayedList.Count;
				if (barCount <= labelCount)
					drawMonths = true;
				drawYears = true;
			}
		}

		/// <summary>
		/// Rounds up to the first boundary of the given granularity at or after dateTime; TimeSpans
		/// of 30 and 365 days select calendar month and year boundaries.
		/// </summary>
		public static DateTime SetToInterval(DateTime dateTime, TimeSpan interval)
		{
			DateTime x;
			if (interval <= TimeSpan.FromHours(1))
			{
				x = WellaRio.Bar.ToBarTime(dateTime, (int) interval.TotalMinutes);
				// The bar time can fall before the input, so one interval is added to keep the
				// result from being earlier than dateTime.
				if (x < dateTime) x += interval;
			}
			else
			{
				if (interval == TimeSpan.FromHours(1))
				{
					x = dateTime.Date + TimeSpan.FromHours(dateTime.Hour);
					if (dateTime.TimeOfDay.TotalMinutes%60 != 0)
						x += TimeSpan.FromHours(1);
				}
				else
				{
					if (interval == TimeSpan.FromDays(1))
					{
						x = dateTime.Date;
						if (dateTime.TimeOfDay != TimeSpan.Zero)
							x += TimeSpan.FromDays(1);
					}
					else
					{
						if (interval == TimeSpan.FromDays(7))
						{
							x = dateTime.Date;
							if (dateTime.TimeOfDay != TimeSpan.Zero)
								x += TimeSpan.FromDays(1);
							DateTime week = x.GetWeek(DayOfWeek.Monday);
							if (week < x)
								week += TimeSpan.FromDays(7);
							x = week;
						}
						else
						{
							if (interval == TimeSpan.FromDays(30))
							{
								x = dateTime.Date;
								if (dateTime.TimeOfDay != TimeSpan.Zero)
									x += TimeSpan.FromDays(1);
								// Month case: 15 March 10:00 moves to 16 March, then to 1 April; a
								// time already at midnight on the 1st stays.
								if (x.Day != 1)
								{
									x = new DateTime(x.Year, x.Month, 1);
									x = x.AddMonths(1);
								}
							}
							else
							{
								// Any other interval means years: any moment after 1 January 00:00
								// goes to the next 1 January.
								x = new DateTime(dateTime.Year, 1, 1);
								if (dateTime - x != TimeSpan.Zero)
									x = x.AddYears(1);
							}
						}
					}
				}
			}
			return x;
		}

		/// <summary>
		/// Steps one boundary forward. Weeks use the current UI culture's calendar, and the 30- and
		/// 365-day spans step by a calendar month or year, so month lengths and leap years are
		/// respected.
		/// </summary>
		public static DateTime AddInterval(DateTime dateTime, TimeSpan interval)
		{
			if (interval <= TimeSpan.FromHours(1))
			{
				dateTime += interval;
			}
			else if (interval == TimeSpan.FromDays(1))
			{
				dateTime += interval;
			}
			else if (interval == TimeSpan.FromDays(7))
			{
				dateTime = System.Globalization.CultureInfo.CurrentUICulture.Calendar.AddWeeks(dateTime, 1);
			}
			else if (interval == TimeSpan.FromDays(30))
			{
				dateTime = dateTime.AddMonths(1);
			}
			else
			{
				dateTime = dateTime.AddYears(1);
			}
			return dateTime;
		}

		void PaintLoop(Graphics g, DateTime dt, TimeSpan iteration, bool firstLayer)
		{
			CheckGapEnum checkGapEnum;
			// The gap check passed to GetX depends on granularity: full for intraday steps, day
			// only for days, and none for longer spans.
			if (iteration <= TimeSpan.FromHours(1))
				checkGapEnum = CheckGapEnum.FullCheck;
			else 
				if (iteration == TimeSpan.FromDays(1))
				checkGapEnum = CheckGapEnum.DayOnly;
			else
				checkGapEnum = CheckGapEnum.NoCheck;

			while (dt <= Axis.xMaximum)
			{
				int x = Axis.GetX(dt, true, checkGapEnum);
				
				// A GetX result of 0 is treated as a time with no position on the axis, so no
				// label is drawn.
				if (x != 0)
				{
					DateTime tempX = Axis.useLocalTimeZone ?
						TimeZoneInfo.ConvertTime(dt, 
							Axis.barList.Security.TimeZone, TimeZoneInfo.Local) : dt;
					string s = string.Empty;
					if (iteration <= TimeSpan.FromHours(1))
					{
						s = tempX.ToShortTimeString();
					}
					else if (iteration == TimeSpan.FromDays(365))
					{
						s = tempX.ToShortDateString();
					}
					else
					{
						s = tempX.ToString(TimeFormat.VeryShortDatePattern);
					}
					SizeF labelSize = g.MeasureString(s, font);
					
					// A label is drawn only if it lies wholly inside the axis width, which drops
					// half-cut labels at both ends.
					if (x - labelSize.Width / 2 >= Axis.r.X && 
						x + labelSize.Width / 2 <= Axis.r.Right)
					{
						g.DrawLine(axisPen, x, Axis.r.Top, x, Axis.r.Top + 6);
						// The first row sits 10 pixels below the axis top and the second 28, below
						// a 6-pixel tick; the back fill hides anything under the text.
						if (firstLayer)
						{
							g.FillRectangle(backBrush, x - labelSize.Width / 2,
								Axis.r.Top + 10, labelSize.Width, labelSize.Height);
							g.DrawString(s, font, brush, x - labelSize.Width / 2,
								Axis.r.Top + 10);
						}
						else
						{
							g.FillRectangle(backBrush, x - labelSize.Width / 2,
								Axis.r.Top + 28, labelSize.Width, labelSize.Height);
							g.DrawString(s, font, brush, x - labelSize.Width / 2,
								Axis.r.Top + 28);
						}
					}
				}
				dt = AddInterval(dt, iteration);
				// When enabled, a step that lands exactly on the end-session time is skipped by
				// stepping once more.
				if (iteration <= TimeSpan.FromHours(1) && skipEndSessionHour)
				{
					if (dt.TimeOfDay == endSessionHour)
						dt = AddInterval(dt, iteration);
				}
			} // while
		}

		private void PaintToCache(Graphics g)
		{
			Recalc(g);

			g.Clear(backColor);
			int layerCount = 0;

			// At most one intraday granularity is drawn, then days, weeks, months and years in
			// that order until two rows exist. For example, half-hour and day flags give
			// half-hours on top and days below.
			if (drawTenMinutes)
			{
				TimeSpan iteration = TimeSpan.FromMinutes(10.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
				if (layerCount == 2)
					return;
			}
			else if (drawHalfHours)
			{
				TimeSpan iteration = TimeSpan.FromMinutes(30.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
				if (layerCount == 2)
					return;
			}
			else if (drawHours)
			{
				TimeSpan iteration = TimeSpan.FromHours(1.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
				if (layerCount == 2)
					return;
			}

			if (drawDays)
			{
				TimeSpan iteration = TimeSpan.FromDays(1.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
				if (layerCount == 2)
					return;
			}

			if (drawWeeks)
			{
				TimeSpan iteration = TimeSpan.FromDays(7.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
				if (layerCount == 2)
					return;
			}

			if (drawMonths)
			{
				TimeSpan iteration = TimeSpan.FromDays(30.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
				if (layerCount == 2)
					return;
			}

			if (drawYears)
			{
				TimeSpan iteration = TimeSpan.FromDays(365.0);
				PaintLoop(g, SetToInterval(Axis.x, iteration), iteration, layerCount == 0);
				layerCount++;
			}
		}

		#region IDrawableElement Members

		public void Reset()
		{
			if (cache != null) cache.Dispose();
			cache = null;
			// Rebuilds the axis with a same-size rectangle at the origin, so drawing into the
			// cache bitmap starts at its top-left; Paint then places the bitmap at axisArea's
			// location.
			Axis = new Axis(Axis, new Rectangle(Point.Empty, Axis.r.Size));
			drawYears = false;
			drawMonths = false;
			drawWeeks = false;
			drawDays = false;
			drawHours = false;
			drawHalfHours = false;
			drawTenMinutes = false;
			labelCount = 0;
			skipEndSessionHour = false;
			endSessionHour = TimeSpan.Zero;

			brush = new SolidBrush(Color);
			backBrush = new SolidBrush(backColor);
			axisPen = new Pen(axisColor);
		}

		public void Refresh() {}

		public void Paint(Graphics g)
		{
			if (cache == null)
			{
				// The bitmap is one pixel larger than the area in each direction, and it is kept
				// until Reset disposes it.
				cache = new Bitmap(axisArea.Width + 1, axisArea.Height + 1, PixelFormat.Format32bppPArgb);
				using (Graphics g2 = Graphics.FromImage(cache))
					PaintToCache(g2);
			}
			g.DrawImageUnscaled(cache, axisArea.Location);
		}

		#endregion
	}
}
