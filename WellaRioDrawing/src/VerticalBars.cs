/*
 * Draws a VerticalBar for each chart point into a cached bitmap, using an axis copy placed at the
 * origin, then copies the bitmap to the axis rectangle's location. Bars run from the value toward
 * the bottom unless oscilator is set, in which case they run from zero. Reset and Refresh both
 * only drop the cache, so the next Paint rebuilds it from the current Axis.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WellaRio.Drawing
{
    public class VerticalBars : IDrawableElement
    {
        private bool oscilator;
        List<ChartPoint> pointList;
        Image cache;

        public VerticalBars(List<ChartPoint> pointList, Color color, bool oscilator, Axis axis)
        {
            this.Axis = axis;
            Color = color;
            this.pointList = pointList;
            this.oscilator = oscilator;
            Reset();
        }

        public Axis Axis { get; set; }

        public Color Color { get; set; }

        private void PaintToCache(Graphics g)
        {
            Axis a = new Axis(Axis, new Rectangle(Point.Empty, Axis.r.Size));

            List<IDrawableElement> vLineList = new List<IDrawableElement>();
            pointList.ForEach(delegate(ChartPoint p)
            {
                vLineList.Add(new VerticalBar(p, !oscilator, Color, a));
            });
            vLineList.ForEach(delegate(IDrawableElement e)
            {
                e.Paint(g);
            });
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
            if (cache == null)
            {
                // One pixel wider and taller than the rectangle so pixels on its right and bottom
                // edges fit.
                cache = new Bitmap(Axis.r.Width + 1, Axis.r.Height + 1, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                using (Graphics cg = Graphics.FromImage(cache))
                {
                    PaintToCache(cg);
                }
            }
            g.DrawImageUnscaled(cache, Axis.r.Location);
        }
    }
}
