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
        /// The region within distance pixels of the segment, used for hit tests.
        /// </summary>
        public Region GetRegionAround(int distance)
        {
            double dx = P2.X - P1.X;
            double dy = P2.Y - P1.Y;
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
                new PointF(P1.X - ux + nx, P1.Y - uy + ny),
                new PointF(P2.X + ux + nx, P2.Y + uy + ny),
                new PointF(P2.X + ux - nx, P2.Y + uy - ny),
                new PointF(P1.X - ux - nx, P1.Y - uy - ny)
            });
            return new Region(path);
        }
    }
}
