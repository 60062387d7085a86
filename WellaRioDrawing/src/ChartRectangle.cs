/*
 * Draws a one-pixel frame just outside the axis rectangle through a cached bitmap. Reset
 * recomputes the frame from Axis.r and drops the cache, so it must be called after the axis moves
 * or resizes.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace WellaRio.Drawing
{
	public class ChartRectangle: IDrawableElement
	{
		private Pen axisPen;
		private Rectangle chartRectangle;
		private Image cache;

		public ChartRectangle(Axis axis, Color color)
		{
			Axis = axis;
			Color = color;
			axisPen = new Pen(color);
			Reset();
		}

		public Axis Axis { get; set; }
		public Color Color { get; set; }

		private void PaintToCache(Graphics g)
		{
			g.DrawRectangle(axisPen, 0, 0, chartRectangle.Width, chartRectangle.Height);
		}

		public void Reset()
		{
			if (cache != null) cache.Dispose();
			cache = null;
			chartRectangle = new Rectangle(Axis.r.Location, Axis.r.Size);
			chartRectangle.Inflate(1, 1);
		}

		public void Refresh()
		{}

		public void Paint(Graphics g)
		{
			if (cache == null) {
				// The extra pixel fits the right and bottom edges, which DrawRectangle puts at
				// Width and Height.
				cache = new Bitmap(chartRectangle.Width+1, chartRectangle.Height+1, PixelFormat.Format32bppPArgb);
				using (Graphics g2 = Graphics.FromImage(cache)) {
					PaintToCache(g2);
				}
			}
			g.DrawImageUnscaled(cache, chartRectangle.Location);
		}
	}
}
