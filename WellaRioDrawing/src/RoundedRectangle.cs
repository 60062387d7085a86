/*
 * Fills a rectangle with rounded corners in one solid colour; the brush is built in Reset, so a
 * Color change needs a Reset before painting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

namespace WellaRio.Drawing
{
	public class RoundedRectangle : IDrawableElement
	{
		RectangleF rect;
		Brush brush;

		public RoundedRectangle(RectangleF rect, Color color)
		{
			this.rect = rect;
			Color = color;
			Reset();
		}

		#region IDrawableElement Members

		public Axis Axis { get; set; }

		public Color Color { get; set; }

		public void Reset()
		{
			brush = new SolidBrush(Color);
		}

		public void Refresh() {}

		public void Paint(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// Arc boxes are a quarter of the shorter side, so a 40×20 rectangle gets 5×5 corner
			// arcs; the path joins consecutive arcs with straight edges.
			var radius = Math.Min(rect.Width, rect.Height) / 4;
			GraphicsPath path = new GraphicsPath();
			path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
			path.AddArc(rect.X + rect.Width - radius, rect.Y, radius, radius, 270, 90);
			path.AddArc(rect.X + rect.Width - radius, rect.Y + rect.Height - radius, radius, radius, 0, 90);
			path.AddArc(rect.X, rect.Y + rect.Height - radius, radius, radius, 90, 90);
			g.FillPath(brush, path);
			path.Dispose();
		}

		#endregion
	}
}
