/*
 * Draws vertical separator lines across the chart into a cached bitmap, at day, week, month and
 * year boundaries plus regular-session start and end times. PaintToCache decides from the bar
 * interval and the displayed bars which kinds are sparse enough. It then draws each chosen kind
 * with the next pen in order, reusing the TimeAxis boundary stepping. Reset clears the cache and
 * choices and rebuilds the axis, so changes show only after a Reset.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;


namespace WellaRio.Drawing
{
	public class TimeLines : IDrawableElement
	{
		/// <summary>
		/// This is also the pen count: RTH, day, week, month and year lines make at most five
		/// layers.
		/// </summary>
		const int maxAllowedLines = 5;

		Axis initialAxis;
		Axis axis;
		Point paintLocation;
		Security security;

		Pen[] pens;
		bool paintDayLines = false;
		bool paintWeekLines = false;
		bool paintMonthLines = false;
		bool paintRTHLines = false;

		Image cache;

		public TimeLines(Axis axis, Color color, Security security)
		{
			this.initialAxis = axis;
			this.Color = color;
			this.security = security;
			this.Reset();
		}

		#region IDrawableElement Members

		public Axis Axis 
		{
			get { return axis;}
			set
			{
				axis = value;
				// Setting Axis also replaces the axis that Reset copies from; Reset then
				// substitutes an origin-based copy.
				this.initialAxis = value;
			}
		}

		public Color Color { get; set; }

		#endregion

		void PaintLoop(Graphics g, DateTime dt, TimeSpan iteration, Pen pen)
		{
			while (dt <= Axis.xMaximum)
			{
				int x = Axis.GetX(dt, true);
				g.DrawLine(pen, x, Axis.r.Y, x, Axis.r.Bottom);
				dt = TimeAxis.AddInterval(dt, iteration);
			} // while
		}

		private void PaintRTHLoop(Graphics g, DateTime dt, Pen pen)
		{
			TimeSpan iteration = TimeSpan.FromDays(1.0);
			while (dt <= Axis.xMaximum)
			{
				// Each day gets two lines, at the session start and end offsets from midnight.
				DateTime s = dt.Add(security.rthTradeSessionStart);
				int x = Axis.GetX(s, true);
				g.DrawLine(pen, x, Axis.r.Y, x, Axis.r.Bottom);
				s = dt.Add(security.rthTradeSessionEnd);
				x = Axis.GetX(s, true);
				g.DrawLine(pen, x, Axis.r.Y, x, Axis.r.Bottom);
				dt = TimeAxis.AddInterval(dt, iteration);
			} // while
		}

		private void PaintToCache(Graphics g)
		{
			TimeSpan iteration;
			DateTime dt;
			int layerCount = 0;

			if (Axis.barList.Interval < WellaRio.Bar.dayTotalMinutes)
			{
				int barCountInDay = Axis.DisplayedList
					.Select(b => b.dateTime.Date).Distinct().Count();
				if (barCountInDay <= maxAllowedLines)
					paintDayLines = true;
				// RTH lines are drawn only when at most two days are shown, since each day adds
				// two lines.
				if (!security.UseRegularTradingHours && barCountInDay * 2 <= maxAllowedLines)
					paintRTHLines = true;
				paintWeekLines = true;
				paintMonthLines = true;
			}
			else 
				if (Axis.barList.Interval == WellaRio.Bar.dayTotalMinutes)
			{
				int barCount = Axis.DisplayedList.Count;
				// Integer division: up to 41 daily bars allow week lines, and up to 179 allow
				// month lines.
				if (barCount / 7 <= maxAllowedLines)
					paintWeekLines = true;
				if (barCount / 30 <= maxAllowedLines)
					paintMonthLines = true;
			}
			else 
				if (Axis.barList.Interval == WellaRio.Bar.weekTotalMinutes)
			{
				int barCountInMonth = Axis.DisplayedList.Select(b => b.dateTime.Year
					* 100 + b.dateTime.Month).Distinct().Count();
				if (barCountInMonth <= maxAllowedLines)
					paintMonthLines = true;
			}

			if (paintRTHLines)
			{
				dt = axis.x.Date;
				PaintRTHLoop(g, dt, pens[layerCount]);
				layerCount++;
			}

			if (paintDayLines)
			{
				iteration = TimeSpan.FromDays(1.0);
				dt = TimeAxis.SetToInterval(axis.x, iteration);
				PaintLoop(g, dt, iteration, pens[layerCount]);
				layerCount++;
			}
			if (paintWeekLines)
			{
				iteration = TimeSpan.FromDays(7.0);
				dt = TimeAxis.SetToInterval(axis.x, iteration);
				PaintLoop(g, dt, iteration, pens[layerCount]);
				layerCount++;
			}
			if (paintMonthLines)
			{
				iteration = TimeSpan.FromDays(30.0);
				dt = TimeAxis.SetToInterval(axis.x, iteration);
				PaintLoop(g, dt, iteration, pens[layerCount]);
				layerCount++;
			}
			// Year lines are always drawn, with the pen after the last layer used.
			iteration = TimeSpan.FromDays(365.0);
			dt = TimeAxis.SetToInterval(axis.x, iteration);
			PaintLoop(g, dt, iteration, pens[layerCount]);
		}

		#region IDrawableElement Members

		public void Reset()
		{
			if (cache != null) cache.Dispose();
			cache = null;
			// The cache is drawn at the original axis position while the working axis starts at
			// the origin, so cache coordinates are bitmap-local.
			paintLocation = initialAxis.r.Location;
			axis = new Axis(initialAxis, new Rectangle(Point.Empty, initialAxis.r.Size));
			paintDayLines = false;
			paintWeekLines = false;
			paintMonthLines = false;
			paintRTHLines = false;

			if (pens != null) foreach (Pen pen in pens) pen.Dispose();
			pens = new Pen[maxAllowedLines];
			// Only the first pen is dotted, so the first layer drawn gets dotted lines, for
			// example RTH lines when they are chosen.
			pens[0] = new Pen(Color);
			pens[0].DashStyle = DashStyle.Dot;
			pens[1] = new Pen(Color);
			pens[2] = new Pen(Color);
			pens[3] = new Pen(Color);
			pens[4] = new Pen(Color);
		}

		public void Refresh() {}

		public void Paint(Graphics g)
		{
			if (cache == null)
			{
				cache = new Bitmap(axis.r.Width + 1, axis.r.Height + 1,
					System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
				using (Graphics g2 = Graphics.FromImage(cache))
					PaintToCache(g2);
			}
			g.DrawImageUnscaled(cache, paintLocation);
		}
		#endregion

	}
}
