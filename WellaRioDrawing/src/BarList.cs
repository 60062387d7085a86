/*
 * Draws the bars shown by the axis into a cached bitmap placed at the axis rectangle. It draws one
 * Bar per entry or, in Line mode, a green line through the closes. Paint builds the cache only
 * when it is empty. Reset and Refresh both drop the cache, so one of them must be called after the
 * data or the axis changes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace WellaRio.Drawing
{
	public class BarList : IDrawableElement
	{
		private WellaRio.BarList barList;
		private Image              cache;
		private BarDisplayEnum     barDisplay;

		public BarList(WellaRio.BarList barList, BarDisplayEnum barDisplay, Axis axis, Color foreColor)
		{
			Axis     = axis;
			this.barList = barList;
			this.barDisplay = barDisplay;
			Color    = foreColor;
			Reset();
		}

		public Axis Axis { get; set; }
		public Color Color { get; set; }

		private void PaintToCache(Graphics g)
		{
			// The bitmap starts at 0,0, so the bars are placed with a copy of the axis whose
			// rectangle has a zero origin.
			Axis axis = new Axis(Axis, new Rectangle(Point.Empty, Axis.r.Size));
			
			if(barDisplay!=BarDisplayEnum.Line){
				List<IDrawableElement> elements = new List<IDrawableElement>();
				Axis.DisplayedList.ForEach( b => elements.Add( new Bar(b, barDisplay, axis, Color) ));
				elements.ForEach( e => e.Paint(g));
			} else {
				List<ChartPoint> points = new List<ChartPoint>();
				Axis.DisplayedList.ForEach( b => points.Add(new ChartPoint(b.dateTime, b.Close)) );
		        new LineGraph(points, Color.Green, 1, DashStyle.Solid, axis).Paint(g);
			} 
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
