using System.Drawing;

namespace WellaRio.Drawing
{
    /// <summary>
    /// A pixel offset, such as the one from the mouse pointer to a point being dragged.
    /// </summary>
    public class Vector
    {
        public int X;
        public int Y;

        public Vector(int x, int y)
        {
            X = x;
            Y = y;
        }

        public Vector(Point from, Point to)
            : this(to.X - from.X, to.Y - from.Y)
        {
        }

        public static Point operator +(Point p, Vector v)
        {
            return new Point(p.X + v.X, p.Y + v.Y);
        }

        public static Point operator -(Point p, Vector v)
        {
            return new Point(p.X - v.X, p.Y - v.Y);
        }
    }
}
