/*
 * Draws a polyline through chart points into a cached bitmap the size of the axis rectangle, then
 * copies that bitmap to the rectangle's screen location. Refresh drops the cache so the next Paint
 * redraws it; Reset also rebuilds the pen and the local axis.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WellaRio.Drawing
{
    public class LineGraph : IDrawableElement
    {
        Axis initialAxis;
        Axis axis;
        Point paintLocation;
        List<ChartPoint> pointList;
        int width;
        DashStyle dashStyle;
        Pen pen;
        Image cache;

        public LineGraph(List<ChartPoint> pointList, Color color, int width, DashStyle dashStyle, Axis axis)
        {
            this.Axis = axis;
            this.pointList = pointList;
            Color = color;
            this.width = width;
            this.dashStyle = dashStyle;
            Reset();
        }

        public Axis Axis
        {
            get
            {
                return axis;
            }
            // Setting Axis also records it as the initial axis, the one Reset builds from.
            set
            {
                axis = value;
                initialAxis = value;
            }
        }

        public Color Color { get; set; }

        private void PaintToCache(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            List<Point> points = new List<Point>();
            pointList.ForEach(delegate(ChartPoint p)
            {
                points.Add(Axis.Get(p, true));
            });
            // A line needs two points; fewer draw nothing.
            if (points.Count > 1) g.DrawLines(pen, points.ToArray());
        }

        public void Reset()
        {
            if (cache != null) cache.Dispose();
            cache = null;
            pen = new Pen(Color, width);
            pen.DashStyle = dashStyle;
            paintLocation = initialAxis.r.Location;
            // A copy of the axis placed at the origin with the same size, so points land in bitmap
            // coordinates; writing the field leaves initialAxis unchanged, so repeated Resets give
            // the same result.
            axis = new Axis(initialAxis, new Rectangle(Point.Empty, initialAxis.r.Size));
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
                // One pixel larger each way so points on the rectangle's right and bottom edges
                // still fit.
                cache = new Bitmap(Axis.r.Width + 1, Axis.r.Height + 1, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                using (Graphics cg = Graphics.FromImage(cache))
                {
                    PaintToCache(cg);
                }
            }
            g.DrawImageUnscaled(cache, paintLocation);
        }
    }
}
