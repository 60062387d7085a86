using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WellaRio.Drawing
{
	/// <summary>
	/// Draws one bar of the price series, as OHLC or as a candlestick, at the x position the axis
	/// gives for the bar's time.
	/// </summary>
	public class Bar:IDrawableElement
	{
		public const int maxBarWidth = 23;
		private WellaRio.Bar          bar;
		private BarDisplayEnum          barDisplay;

		public Bar(WellaRio.Bar bar, BarDisplayEnum barDisplay, Axis axis, Color foreColor)
		{
			Axis     = axis;
			this.bar = bar;
			this.barDisplay = barDisplay;
			Color = foreColor;
			Reset();
		}

		public Axis Axis { get; set; }
		public Color Color { get; set; }

		/// <summary>
		/// Half the axis x scale, rounded and forced odd so the bar has a centre pixel, then capped
		/// at maxBarWidth and at least 1. For example, a scale of 12 gives 6, which becomes 7, and
		/// a scale of 60 gives 31, which is capped to 23.
		/// </summary>
		public static int GetWidth(Axis axis)
		{
			int width = (int)Math.Round(axis.xScale / 2);
			if (width % 2 == 0) width++;
			if (width > Bar.maxBarWidth) width = Bar.maxBarWidth;
			if (width == 0) width = 1;

			return width;
		}

		private void PaintOhlcBar(Graphics g)
		{
			Pen pen = (bar.Gain >= 0? new Pen(Color.LimeGreen) : new Pen(Color.Red));

            // calculate x coordinate of center of bar
			int x = Axis.GetX(bar.dateTime, true);
			// A GetX result that falls exactly on the left or right edge of the axis rectangle
			// marks a bar outside the visible range.
			if (x == Axis.r.X || x == Axis.r.Right) { pen.Dispose(); return; } // don't draw barts that are not within the chart area
			int barWidth = GetWidth(Axis);

			g.DrawLine(pen, x, Axis.GetY(bar.High, true),  x, Axis.GetY(bar.Low,  true)); // draw "High to Low" line
			// The open tick goes to the left of the centre line and the close tick to the right,
			// each half the bar width long.
			g.DrawLine(pen, x - barWidth / 2, Axis.GetY(bar.Open, true),  x, Axis.GetY(bar.Open, true));          // draw open tick
			g.DrawLine(pen, x, Axis.GetY(bar.Close, true), x + barWidth / 2, Axis.GetY(bar.Close, true));          // draw close tick
			pen.Dispose();
		}

		private void PaintCandlestickBar(Graphics g)
		{
			Pen defaultPen = new Pen(Color);
			Pen pen        = (bar.Gain >= 0? new Pen(Color.LimeGreen) : new Pen(Color.Red));

			// calculate x coordinate of center of bar
			int x = Axis.GetX(bar.dateTime, true);
			if (x == Axis.r.X || x == Axis.r.Right) { defaultPen.Dispose(); pen.Dispose(); return; } // don't draw barts that are not within the chart area
			int barWidth = GetWidth(Axis);

			g.DrawLine(defaultPen, x, Axis.GetY(bar.High, true), x, Axis.GetY(bar.Low, true));   // draw high-line of bar

			// Screen y grows downward, so the top of the body is the y of the larger of open and
			// close.
			Rectangle r = new Rectangle(x - barWidth / 2, Axis.GetY(Math.Max(bar.Open, bar.Close), true), barWidth, Math.Abs(Axis.GetY(bar.Close, true) - Axis.GetY(bar.Open, true)));
			if (r.Height != 0) { 	// non-zero height of rectangle, draw full rectangle
				g.FillRectangle(pen.Brush, r.X, r.Y, r.Width, r.Height);
				// The outline is drawn one pixel narrower and shorter so that it stays inside the
				// filled body.
				if (r.Width >= 4 && r.Height >= 3) // if bar is big enough draw edges as well
					g.DrawRectangle(defaultPen, r.X, r.Y, r.Width - 1, r.Height - 1);
			}
			else { 	// zero (or very small) height of rectangle, draw line
				if (r.Width != 0)
					g.DrawLine(pen, r.X,r.Y, r.Right - 1, r.Y); // -1 is required because the end-point is not supposed to be drawn
			}
			defaultPen.Dispose();
			pen.Dispose();
		}

		public void Reset()
		{}

		public void Refresh()
		{}

		public void Paint(Graphics g)
		{
			// Empty bars draw nothing in any display mode.
			if (bar.IsEmpty()) return;

			switch (barDisplay)
			{
				case BarDisplayEnum.OHLC:			PaintOhlcBar(g);
													break;
				// Every mode other than OHLC is drawn as a candlestick, including Line.
				default:							PaintCandlestickBar(g);
													break;
			}
		}

	}
}
