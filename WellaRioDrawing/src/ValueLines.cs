/*
 * Draws dotted horizontal grid lines across the chart, using the same kind of rounded value step
 * as the axis labels. It keeps two axes: initialAxis as it was given, and axis, a copy moved to
 * Point.Empty that is used to paint the cached bitmap. paintLocation keeps the original position
 * so the bitmap can be placed there. Reset rebuilds the step, the moved copy and the location, and
 * drops the cache. Paint fills the cache on demand and copies it out.
 */
using WellaRio;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WellaRio.Drawing
{
    /// <summary>
    /// Draws horizontal dotted lines
    /// </summary>
    public class ValueLines : IDrawableElement
    {
        private Axis initialAxis;
        private Axis axis;
        private Font font; // uses Physical Pixels (expected much smaller than the axis)
        private Point paintLocation;
        private decimal stepPerValue;
        private Image cache; // contains the Value Lines

        public ValueLines(Axis axis, Font font, Color color)
        {
            initialAxis = axis;
            this.font = font;
            Color = color;
            Reset();
        }

        public Axis Axis
        {
            get { return axis; }
            set
            {
                // The setter stores the given axis in both fields. This leaves axis unmoved and
                // the old cache in place until Reset is called.
                axis = value;
                initialAxis = value;
            }
        }

        public Color Color { get; set; }

        private void PaintToCache(Graphics g)
        {
            // A new pen is made for each cache fill and disposed at the end, so a Color change
            // shows once Reset has dropped the cache.
            Pen pen = new Pen(Color);
            pen.DashStyle = DashStyle.Dot;
            decimal vmin = ValuesRange.RoundUp(axis.Y, stepPerValue);
            int offset = 0;
            while (true)
            {
                decimal v = vmin + (offset++) * stepPerValue;
                // A GetY result of 0 ends the loop.
                int y = axis.GetY(v, true);
                if (y == 0)
                    break;
                g.DrawLine(pen, axis.r.Left, y, axis.r.Right, y);
            }
            pen.Dispose();
        }

        public void Reset()
        {
            // Reset reads initialAxis because axis is still null when the constructor first calls
            // Reset.
            stepPerValue = ValuesRange.GetRoundedStep(initialAxis.YRange, initialAxis.r.Height, font);
            if (cache != null) cache.Dispose();
            cache = null; // invalidate cache
            paintLocation = initialAxis.r.Location; // otherwise it's lost below with the Axis translated to Point.Empty
            axis = new Axis(initialAxis, new Rectangle(Point.Empty, initialAxis.r.Size));
        }
        public void Refresh() { }

        public void Paint(Graphics g)
        {
            if (cache == null)
            {
                cache = new Bitmap(axis.r.Width+1, axis.r.Height+1, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                using (Graphics gg = Graphics.FromImage(cache))
                {
                    PaintToCache(gg);
                }
            }
            g.DrawImageUnscaled(cache, paintLocation);
        }
    }
}
