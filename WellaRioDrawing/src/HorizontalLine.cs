/*
 * Draws a horizontal line at one price across the full X range of the axis, hidden while that
 * price lies outside the axis range. Only the price of the stored chart point is used; Reset turns
 * it into a screen line and hit region, and dragging changes the price through Axis.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using WellaRio.Settings;

namespace WellaRio.Drawing
{
    public class HorizontalLine : ICustomElement
    {
        [Browsable(false)]
        ColorScheme colorScheme;

        Color color = Color.Cyan;
        int width = 1;
        DashStyle dashStyle;

        ChartPoint point;
        Line line;

        private Region collisionRegion;

        Pen pen;
        Pen mouseOverPen;

        bool isMouseOver = false;
        Vector dragStartVector;

        public HorizontalLine() { }

        /// <summary>
        /// Only p1 is kept; the second point and the font are not used.
        /// </summary>
        public HorizontalLine(ChartPoint p1, ChartPoint p2, ColorScheme colorScheme, int width, DashStyle dashStyle, Axis axis, Font font)
        {
            this.Axis = axis;
            this.point = p1;
            this.colorScheme = colorScheme;
            this.color = colorScheme.toolColor;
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
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        [DefaultValue(1)]
        [Category("Display")]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        [DefaultValue(typeof(DashStyle), "Solid")]
        [Category("Display")]
        public DashStyle DashStyle
        {
            get
            {
                return dashStyle;
            }
            set
            {
                dashStyle = value;
            }
        }

        /// <summary>
        /// Reads and writes the stored price directly without calling Reset, so the drawn line
        /// moves only when Reset next runs.
        /// </summary>
        [DefaultValue(100)]
        [Category("Settings")]
        public decimal Price
        {
            get
            {
                return point.y;
            }
            set
            {
                point.y = value;
            }
        }

        [Category("Indicator")]
        [ReadOnly(true)]
        public string Name { get { return name; } }

        /// <summary>
        /// With no region, as when the price is off the axis, the pointer is never reported over
        /// the line.
        /// </summary>
        public bool Contains(Point p)
        {
            if (collisionRegion != null) isMouseOver = collisionRegion.IsVisible(p);
            else isMouseOver = false;
            return isMouseOver;
        }

        public void Drag(Point p, bool isMouseButtonDown)
        {
            if (!isMouseButtonDown)
            {
                dragStartVector = null;
                return;
            }
            // The first call of a press records the offset from pointer to the line's first end;
            // later calls convert pointer plus offset to a chart point whose X Reset ignores, so
            // only vertical movement counts.
            if (dragStartVector == null) dragStartVector = new Vector(p, line.P1);
            else
            {
                point = Axis.Get(p + dragStartVector, false);
                Reset();
            }
        }

        public void Reset()
        {
            // The region can be null after an off-axis Reset, so it is checked apart from the
            // pens.
            if (pen != null) { pen.Dispose(); mouseOverPen.Dispose(); }
            if (collisionRegion != null) collisionRegion.Dispose();
            pen = new Pen(color, width);
            pen.DashStyle = dashStyle;
            mouseOverPen = new Pen(Color.FromArgb((int)(color.R * .75), (int)(color.G * .75), (int)(color.B * .75)), width + 1);

            // The range check is inclusive; a price equal to Axis.Y or Axis.YMaximum still draws.
            if (point.y >= Axis.Y && point.y <= Axis.YMaximum)
            {
                line = new Line(Axis.Get(new ChartPoint(Axis.x, point.y), false), Axis.Get(new ChartPoint(Axis.xMaximum, point.y), false));
                collisionRegion = line.GetRegionAround(4, Axis.r);
            }
            else
            {
                // A null line and region make Paint draw nothing and Contains return false.
                line = null;
                collisionRegion = null;
            }
        }

        public void Refresh()
        {
        }

        public void Paint(Graphics g)
        {
            if (line == null) return;
            g.DrawLine((isMouseOver ? mouseOverPen : pen), line.P1, line.P2);
        }

        private static string name = "Horizontal line";
    }
}
