using System.Drawing;

namespace WellaRio
{
    public static class PointExtension
    {
        /// <summary>
        /// Fits a <see cref="System.Drawing.Point"/> to another <see cref="System.Drawing.Rectangle"/>.
        /// </summary>
        /// <param name="point">The point to be fitted.</param>
        /// <param name="rect">The rectangle to fit the point into.</param>
        /// <returns>A fitted point.</returns>
        public static Point Fit(this Point point, Rectangle rect)
        {
            // Each axis is clamped independently, so a point outside a corner lands on that
            // corner.
            if (point.X < rect.Left)
            {
                point.X = rect.Left;
            }
            else if (point.X > rect.Right)
            {
                // Rectangle.Right is exclusive, so the clamped point may sit one pixel outside the
                // rectangle.
                point.X = rect.Right;
            }

            if (point.Y < rect.Top)
            {
                point.Y = rect.Top;
            }
            else if (point.Y > rect.Bottom)
            {
                point.Y = rect.Bottom;
            }

            return point;
        }
    }
}
