/*
 * Draws a horizontal price level from a chart point to the right edge of the axis, and lets it be
 * hovered and dragged. Reset turns the stored point into screen geometry, pens and a hit region.
 * Contains records hover state that Paint reads, and Drag converts mouse moves back into a chart
 * point and calls Reset again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using WellaRio.Settings;

namespace WellaRio.Drawing
{
	public class PriceLine : ICustomElement, IDrawableElement
	{
		[Browsable(false)]
		ColorScheme colorScheme;

		static string name = "Price line";

		Color color = Color.Cyan;
		int width = 1;
		DashStyle dashStyle;

		ChartPoint point;

		Line line;
		Region collisionRegion;
		Pen pen;
		Pen mouseOverPen;

		bool isMouseOver;
		Vector dragStartVector;

		public PriceLine() {}

		public PriceLine(ChartPoint p1, ChartPoint p2, ColorScheme colorScheme, int width,
			DashStyle dashStyle, Axis axis, Font font)
		{
			this.Axis = axis;
			point = p1;
			this.colorScheme = colorScheme;
			this.color = colorScheme.toolColor;
			this.width = width;
			this.dashStyle = dashStyle;
			Reset();
		}

		#region ICustomElement Members

		[Browsable(false)]
		public Axis Axis { get; set; }

		#endregion

		#region Properties

		[DefaultValue(typeof(Color), "Cyan")]
		[Category("Display")]
		public Color Color 
		{
			get { return color; }
			set { color = value; }
		}

		[DefaultValue(1)]
		[Category("Display")]
		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		[Category("Display")]
		[DefaultValue(typeof(DashStyle), "Solid")]
		public DashStyle DashStyle
		{
			get { return dashStyle; }
			set { dashStyle = value; }
		}

		[Category("Settings")]
		public DateTime Time
		{
			// The stored time is in the security's time zone; when the axis shows local time, the
			// getter and setter convert in opposite directions.
			get { return Axis.useLocalTimeZone ? TimeZoneInfo.ConvertTime(point.x, 
				Axis.barList.Security.TimeZone, TimeZoneInfo.Local) : point.x; }
			set { point.x = Axis.useLocalTimeZone ? TimeZoneInfo.ConvertTime(value, 
				TimeZoneInfo.Local, Axis.barList.Security.TimeZone) : value; }
		}
		[Category("Settings")]
		[DefaultValue(100)]
		public decimal Price
		{
			get { return point.y; }
			set { point.y = value; }
		}

		[Category("Indicator")]
		[ReadOnly(true)]
		public string Name
		{
			get { return name; }
		}

		#endregion
	
		#region IDrawableElement Members

		public bool Contains(Point p)
		{
			if (collisionRegion != null)
			{
				// The result is cached for Paint, so Contains must run before Paint for the
				// highlight to appear.
				isMouseOver = collisionRegion.IsVisible(p);
			}
			else
				isMouseOver = false;
			return isMouseOver;
		}

		public void Drag(Point p, bool isMouseButtonDown)
		{
			if (!isMouseButtonDown)
			{
				dragStartVector = null;
				return;
			}

			// The first pressed call only records the offset from the cursor to the line start, so
			// the line keeps that distance instead of jumping to the cursor.
			if (dragStartVector == null)
			{
				dragStartVector = new Vector(p, line.P1);
				return;
			}

			point = Axis.Get(p + dragStartVector, false);
			Reset();
		}

		public void Reset()
		{
			if (pen != null) { pen.Dispose(); mouseOverPen.Dispose(); }
			if (collisionRegion != null) collisionRegion.Dispose();
			pen = new Pen(color, width);
			pen.DashStyle = dashStyle;
			// The highlight pen is the colour darkened to three quarters and one pixel wider; cyan
			// (0,255,255) becomes (0,191,191).
			mouseOverPen = new Pen(Color.FromArgb((int)(color.R * 0.75), (int)(color.G * 0.75),
				(int)(color.B * 0.75)), width + 1);

			ChartPoint p1 = point;
			// A point left of the visible start is clamped to it, so the line still shows from the
			// left edge.
			if (p1.x < Axis.x)
				p1.x = Axis.x;
			 
			if (Axis.Contains(p1))
			{
				line = new Line(Axis.Get(p1, true), Axis.Get(new ChartPoint(Axis.xMaximum, p1.y), true));
				collisionRegion = line.GetRegionAround(4, Axis.r);
			}
			else
			{
				line = null;
				collisionRegion = null;
			}
		}

		public void Refresh() {}

		public void Paint(Graphics g)
		{
			if (line == null) 
				return;

			if (isMouseOver)
			{
				g.DrawLine(mouseOverPen, line.P1, line.P2);
				// A square of side width*3 marks the start point; width 1 gives a 3×3 box from
				// P1.X-1, P1.Y-1, centred on P1.
				g.DrawRectangle(mouseOverPen, line.P1.X - width, line.P1.Y - width, width * 3, width * 3);
			}
			else
				g.DrawLine(pen, line.P1, line.P2);
		}
		#endregion 

	}

}
