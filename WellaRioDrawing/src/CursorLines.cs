/*
 * Draws crosshair lines through one screen point across the axis rectangle, using a pen built once
 * in the constructor.
 */
using System;
using System.Drawing;

namespace WellaRio.Drawing
{
    public class CursorLines : IDrawableElement
    {
        private Point point;
        private Pen axisPen;

        public CursorLines(Point point, Axis axis, Color color)
        {
            this.Axis = axis;
            this.point = point;
            Color = color;

            axisPen = new Pen(color);

            Reset();
        }

        public Axis Axis { get; set; }

        public Color Color { get; set; }

        public void Reset()
        {
        }

        public void Refresh()
        {
        }

        public void Paint(Graphics g)
        {
            // Each test checks one coordinate by pairing it with the rectangle's top or left edge,
            // so a coordinate at or past the right or bottom edge draws no line.
            if (Axis.r.Contains(new Point(point.X, Axis.r.Y))) g.DrawLine(axisPen, point.X, Axis.r.Top, point.X, Axis.r.Bottom);
            if (Axis.r.Contains(new Point(Axis.r.X, point.Y))) g.DrawLine(axisPen, Axis.r.Left, point.Y, Axis.r.Right, point.Y);
        }
    }
}
