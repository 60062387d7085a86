using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WellaRio.Drawing
{
    /// <summary>
    /// A segment in pixels from P1 to P2.
    /// </summary>
    public class Line
    {
        public Line(Point p1, Point p2)
        {
            P1 = p1;
            P2 = p2;
        }

        public Line(Point p1, Vector v)
            : this(p1, p1 + v)
        {
        }

        public Point P1 { get; private set; }

        public Point P2 { get; private set; }

        /// <summary>
        /// The vector from P1 to P2.
        /// </summary>
        public Vector V
        {
            get { return new Vector(P1, P2); }
        }

        /// <summary>
        /// The region within distance pixels of the segment, used for hit tests. Only the part of
        /// the segment inside area, grown by distance, is taken: a segment of a zoomed chart runs
        /// far past what is drawn, and the region's bounding box stays near the area.
        /// </summary>
        public Region GetRegionAround(int distance, Rectangle area)
        {
            double dx = P2.X - P1.X;
            double dy = P2.Y - P1.Y;
            area.Inflate(distance, distance);
            // The segment is P1 + t (dx, dy) for t from 0 to 1; each side of the area narrows t.
            double t1 = 0, t2 = 1;
            if (!Clip(-dx, P1.X - area.Left, ref t1, ref t2) || !Clip(dx, area.Right - P1.X, ref t1, ref t2)
                || !Clip(-dy, P1.Y - area.Top, ref t1, ref t2) || !Clip(dy, area.Bottom - P1.Y, ref t1, ref t2))
            {
                Region empty = new Region();
                empty.MakeEmpty();
                return empty;
            }
            PointF a = new PointF((float)(P1.X + t1 * dx), (float)(P1.Y + t1 * dy));
            PointF b = new PointF((float)(P1.X + t2 * dx), (float)(P1.Y + t2 * dy));
            double length = Math.Sqrt(dx * dx + dy * dy);
            // A single point gets a square around it.
            if (length == 0)
            {
                dx = 1;
                length = 1;
            }
            // u runs along the segment and n across it, each distance pixels long.
            float ux = (float)(dx / length * distance), uy = (float)(dy / length * distance);
            float nx = -uy, ny = ux;
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(new PointF[]
            {
                new PointF(a.X - ux + nx, a.Y - uy + ny),
                new PointF(b.X + ux + nx, b.Y + uy + ny),
                new PointF(b.X + ux - nx, b.Y + uy - ny),
                new PointF(a.X - ux - nx, a.Y - uy - ny)
            });
            return new Region(path);
        }

        /// <summary>
        /// Narrows [t1, t2] to where p t &lt;= q; false when nothing is left.
        /// </summary>
        private static bool Clip(double p, double q, ref double t1, ref double t2)
        {
            if (p == 0) return q >= 0;
            double t = q / p;
            if (p < 0) t1 = Math.Max(t1, t);
            else t2 = Math.Min(t2, t);
            return t1 <= t2;
        }
    }
}
