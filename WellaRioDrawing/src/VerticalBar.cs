/*
 * Fills one bar at a chart point's X, either from its value down toward the plot bottom or between
 * its value and zero, with a brush made and disposed on each Paint.
 */
using System;
using System.Drawing;

namespace WellaRio.Drawing
{
    public class VerticalBar : IDrawableElement
    {
        private ChartPoint chartPoint;
        private bool fromXAxis;

        public VerticalBar(ChartPoint chartPoint, bool fromXAxis, Color color, Axis axis)
        {
            this.Axis = axis;
            Color = color;
            this.chartPoint = chartPoint;
            this.fromXAxis = fromXAxis;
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
            SolidBrush brush = new SolidBrush(Color);

            int x = Axis.GetX(chartPoint.x, true);
            // A bar on the plot's left or right edge is not drawn.
            if (x == Axis.r.X || x == Axis.r.Right) { brush.Dispose(); return; }
            // The same width as a price bar: half the x scale, forced odd so it centres on x.
            int barWidth = Bar.GetWidth(Axis);
            Rectangle r;
            if (fromXAxis)
            {
                int y = Axis.GetY(chartPoint.y, true);
                r = new Rectangle(x - barWidth / 2, y, barWidth, Axis.r.Bottom);
            }
            else
            {
                int y = Axis.GetY(chartPoint.y, true);
                int yAxis = Axis.GetY(0, true);
                // Min and Abs let the bar grow up or down from zero: value Y 120 with zero at 200
                // gives top 120 and height 80, and Y 250 gives top 200 and height 50.
                r = new Rectangle(x - barWidth / 2, Math.Min(y, yAxis), barWidth, Math.Abs(yAxis - y));
            }
            if (r.Height != 0) g.FillRectangle(brush, r.X, r.Y, r.Width, r.Height);
            brush.Dispose();
        }
    }
}
