using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace WellaRio.Drawing {
	/// <summary>
	/// A filled dot per point, sized like a bar, cached as a bitmap of the axis rectangle.
	/// </summary>
	public class DottedGraph:IDrawableElement {
		Brush brush;
		
		private List<ChartPoint> pointList;
		private Image cache;

		public Axis Axis { get; set; }
		public Color Color { get; set; }

		public DottedGraph(List<ChartPoint> pointList, Color color, Axis axis)
		{
			Axis = axis;
			Color = color;
			this.pointList = pointList;
			Reset();
		}

		
		private void PaintToCache(Graphics g)
		{
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			Axis axis = new Axis(Axis, new Rectangle(Point.Empty, Axis.r.Size));

			foreach (ChartPoint p in pointList) {
                // The radius is half the bar width, so the dot's diameter equals the bar width. A
                // width of 7 gives a 3.5 pixel radius.
                float ellipseWidth = Bar.GetWidth(Axis) / 2f; // make ellipse equal to width of bar
			    int x = axis.GetX(p.x, true);
			    // The x comes from the zero-origin copy of the axis, so it is compared with that
			    // copy's edges, where GetX puts the points outside the view.
			    if (x == axis.r.X || x == axis.r.Right)
			        continue; // don't draw barts that are not within the chart area
			    int y = axis.GetY(p.y, true);
			    RectangleF dot = new RectangleF(x,y,0,0);	
			    dot.Inflate(ellipseWidth, ellipseWidth);
			    g.FillEllipse(brush, dot);
			}
			
		}

		public void Reset()
		{
			if (cache != null) cache.Dispose();
			cache = null;
			// The brush is built from Color, so changing Color needs a Reset. Refresh keeps the
			// old brush.
			brush = new SolidBrush(Color);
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
