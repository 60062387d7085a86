/*
 * Draws a vertical line at one time on the chart, which the user can hover over and drag sideways.
 * Reset turns the stored chart point into a pixel Line running from Axis.Y to YMaximum, plus a hit
 * region 4 pixels around it. It clears both when the time is outside x to xMaximum. Contains
 * records whether the mouse is inside that region, and Paint uses this to pick the darker, wider
 * pen. Drag moves the point and calls Reset.
 */
using WellaRio;
using WellaRio.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WellaRio.Drawing
{
    /// <summary>
    /// Draws a vertical line at a point in time
    /// </summary>
    public class VerticalLine : ICustomElement
    {
        [Browsable(false)]
        private ColorScheme colorScheme;
        private Color color = Color.Cyan;
        private int width = 1;
        private DashStyle dashStyle;
        private ChartPoint point;
        private Line line;
        private Region collisionRegion;
        private Pen pen;
        private Pen mouseOverPen;
        private bool isMouseOver;
        private Vector dragStartVector;

        public VerticalLine()
        {
        }

        public VerticalLine(ChartPoint p1, ChartPoint p2, ColorScheme colorScheme, int width, DashStyle dashStyle, Axis axis, Font font)
        {
            Axis = axis;
            point = p1;
            this.colorScheme = colorScheme;
            color = colorScheme.toolColor;
            this.width = width;
            this.dashStyle = dashStyle;
            Reset();
        }

        [Browsable(false)]
        public Axis Axis { get; set; }

        [DefaultValue(typeof(Color), "Cyan")]
        [Category("Display")]
        public Color Color
        {
            get { return color; }
            // Changes to Color, Width and DashStyle reach the pens only on the next Reset.
            set { color = value; }
        }

        [DefaultValue(1)]
        [Category("Display")]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        [DefaultValue(typeof(DashStyle), "Solid")]
        [Category("Display")]
        public DashStyle DashStyle
        {
            get { return dashStyle; }
            set { dashStyle = value; }
        }

        [Category("Settings")]
        public DateTime Time
        {
            // With useLocalTimeZone, the stored time is in the security's time zone and is shown
            // in local time, and the setter converts back. Setting the time does not rebuild the
            // line until Reset is called.
            get { return Axis.useLocalTimeZone ? TimeZoneInfo.ConvertTime(point.x, Axis.barList.Security.TimeZone, TimeZoneInfo.Local) : point.x; }
            set { point.x = Axis.useLocalTimeZone ? TimeZoneInfo.ConvertTime(value, TimeZoneInfo.Local, Axis.barList.Security.TimeZone) : value; }
        }

        [ReadOnly(true)]
        [Category("Indicator")]
        public string Name
        {
            get { return name; }
        }

        #region ICustomElement
        public bool Contains(Point p)
        {
            // The result is stored as well as returned, so that Paint can highlight the line.
            if (collisionRegion != null)
                isMouseOver = collisionRegion.IsVisible(p);
            else
                isMouseOver = false;
            return isMouseOver;
        }

        public void Drag(Point p, bool isMouseButtonDown)
        {
            // Releasing the button ends the drag, so the next press captures a fresh offset.
            if (!isMouseButtonDown)
            {
                dragStartVector = null;
                return;
            }
            if (dragStartVector == null)
            {
                // The first move of a drag only stores the offset between the mouse and the line's
                // end point P1. This keeps the line in the same place relative to the cursor.
                dragStartVector = new Vector(p, line.P1);
                return;
            }
            // Later moves add that offset to the mouse position and convert the result back to a
            // chart point. Reset then rebuilds the line and its region.
            point = Axis.Get(p + dragStartVector, false);
            Reset();
        }
        #endregion

        #region IDrawableElement
        public void Reset()
        {
            // Both pens are always created together, so checking pen alone covers mouseOverPen.
            if (pen != null) { pen.Dispose(); mouseOverPen.Dispose(); }
            pen = new Pen(color, width);
            pen.DashStyle = dashStyle;
            // Each channel is scaled by 0.75, so 200 becomes 150. The pen is one pixel wider and
            // keeps the default solid dash style.
            mouseOverPen = new Pen(Color.FromArgb((int)(color.R * 0.75), (int)(color.G * 0.75), (int)(color.B * 0.75)), width + 1);
            if (point.x >= Axis.x && point.x <= Axis.xMaximum)
            {
                line = new Line(Axis.Get(new ChartPoint(point.x, Axis.Y), false), Axis.Get(new ChartPoint(point.x, Axis.YMaximum), false));
                collisionRegion = line.GetRegionAround(4, Axis.r);
            }
            else
            {
                line = null;
                collisionRegion = null;
            }
        }

        public void Refresh() { }

        public void Paint(Graphics g)
        {
            if (line == null)
                return;
                
            // isMouseOver holds the result of the last Contains call.
            g.DrawLine(isMouseOver ? mouseOverPen : pen, line.P1, line.P2);
        }
        #endregion

        /// <summary>
        /// Shared by every instance and returned by Name.
        /// </summary>
        private static string name = "Vertical line";
    }
}
