/*
 * Draws one VerticalBar per point into a cached bitmap at the axis rectangle, coloured by the sign
 * of the point's value. Reset and Refresh both drop the cache, so the next Paint redraws it.
 */
using WellaRio;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace WellaRio.Drawing
{
	public class TwoColorVerticalBars:IDrawableElement
	{
		private List<ChartPoint> pointList;
		private Image cache;

		public Axis Axis { get; set; }
		public Color Color { get; set; }
		public Color DownColor { get; set; }

		public TwoColorVerticalBars(List<ChartPoint> pointList, Color upColor, Color downColor, Axis axis)
		{
			Axis = axis;
			Color = upColor;
			DownColor = downColor;
			this.pointList = pointList;
			Reset();
		}

		private void PaintToCache(Graphics g)
		{
			Rectangle r = new Rectangle(Point.Empty, Axis.r.Size);
			// The axis copy has a zero origin to match the bitmap's coordinates.
			Axis axis = new Axis(Axis, r);
			
			List<IDrawableElement> elements = new List<IDrawableElement>();
			// Only y above 0 gets Color; zero and negative values both get DownColor, so 0.5 is
			// drawn up and 0 is drawn down.
			pointList.ForEach( p => elements.Add( new VerticalBar(p, false, (p.y > 0?Color:DownColor), axis)) );
			elements.ForEach( e => e.Paint(g));
		}

		public void Reset()
		{
			if (cache != null) cache.Dispose();
			cache = null;
		}

		public void Refresh()
		{
			if (cache != null) cache.Dispose();
			cache = null;
		}

		public void Paint(Graphics g)
		{
			if (cache == null) {
				cache = new Bitmap(Axis.r.Width+1, Axis.r.Height+1, PixelFormat.Format32bppPArgb);
				using (Graphics g2 = Graphics.FromImage(cache)) {
					PaintToCache(g2);
				}
			}
			g.DrawImageUnscaled(cache, Axis.r.Location);
		}
	}
}
