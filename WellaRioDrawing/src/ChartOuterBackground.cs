using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace WellaRio.Drawing
{
	/// <summary>
	/// Fills the panel outside the chart frame with the back colour, so bars never overdraw the
	/// margins.
	/// </summary>
	public class ChartOuterBackground : IDrawableElement
	{
        private Rectangle panelRect;
        private Color backColor;
        private Image cache;
        // Brush: Is like a paint tool , Pen: is like a pencil, Graphics: is like a canvas, , Font: a font! If you want to write
        private Brush backgroundBrush;
		
        public ChartOuterBackground(Rectangle panelRect, Axis axis, Color backColor)
		{
			Axis = axis;
            this.panelRect = panelRect;
            this.backColor = backColor;
			backgroundBrush = new SolidBrush(backColor);
            Reset();
		}

		public Axis Axis { get; set; }
        public Color Color { get; set; }
        
		private void PaintToCache(Graphics g)
		{
		    Region background = new Region(panelRect);// Create A Area that is from rectangels created from the whole Panel
		    Rectangle chartRect = new Rectangle(Axis.r.Location, Axis.r.Size);
            // Matches the one pixel inflation in ChartRectangle, so the frame line is not painted
            // over.
            chartRect.Inflate(1, 1);
            background.Exclude(chartRect); // Exclude all that is not in the panel outside of the charts drawing area
			g.FillRegion(backgroundBrush, background); // fill the area
		}

		public void Reset()
		{
			if (cache != null) cache.Dispose();
			cache = null;
        }

		public void Refresh()
		{ }

        public void Paint(Graphics g)
        {
			if (cache == null) {
				// The cached bitmap has the panel's size, but the region is built in panel
				// coordinates. A panel not at 0,0 would be offset twice.
				cache = new Bitmap(panelRect.Width, panelRect.Height, PixelFormat.Format32bppPArgb);
				using (Graphics g2 = Graphics.FromImage(cache)) {
					PaintToCache(g2);
				}
			}
			g.DrawImageUnscaled(cache, panelRect.Location);
		}
	}
}
