/*
 * Draws a straight line between two chart points that can be moved by either end or as a whole.
 * Reset converts the chart points to screen points through Axis and rebuilds the pens and hit
 * regions; Contains sets flags for which part is under the pointer, and Drag and Paint act on
 * those flags.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using WellaRio.Settings;

namespace WellaRio.Drawing
{
    /// <summary>
    /// A free line between two chart points; either end or the whole line can be dragged.
    /// </summary>
    public class FreeLine : ITwoPointsElement, ICustomElement
    {
        [Browsable(false)]
        ColorScheme colorScheme;

        Color color = Color.Cyan;
        int width = 1;
        DashStyle dashStyle;

        Line line;

        private Region collisionRegion;
        private Region p1CollisionRegion;
        private Region p2CollisionRegion;

        Pen pen;
        Pen mouseOverPen;

        bool isMouseOver = false;
        bool isMouseOverP1 = false;
        bool isMouseOverP2 = false;
        Vector dragStartVector;

        ChartPoint p1;
        [Browsable(false)]
        ChartPoint p2;

        public FreeLine() { }

        /// <summary>
        /// Axis comes first because the P1 and P2 setters run Reset; those runs use the default
        /// colour and width, and the last Reset rebuilds the pens with the scheme's tool colour.
        /// </summary>
        public FreeLine(ChartPoint p1, ChartPoint p2, ColorScheme colorScheme, int width, DashStyle dashStyle, Axis axis, Font font)
        {
            this.Axis = axis;
            this.P1 = p1;
            this.P2 = p2;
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

        [Browsable(false)]
        public ChartPoint P1
        {
            get
            {
                return p1;
            }
            set
            {
                p1 = value;
                Reset();
            }
        }

        public ChartPoint P2
        {
            get
            {
                return p2;
            }
            set
            {
                p2 = value;
                Reset();
            }
        }

        [Category("Indicator")]
        [ReadOnly(true)]
        public string Name { get { return name; } }

        /// <summary>
        /// The end squares are tested before the line, and at most one flag ends up set.
        /// </summary>
        public bool Contains(Point p)
        {
            isMouseOver = false;
            isMouseOverP1 = false;
            isMouseOverP2 = false;
            if (p1CollisionRegion != null && p1CollisionRegion.IsVisible(p)) isMouseOverP1 = true;
            else if (p2CollisionRegion != null && p2CollisionRegion.IsVisible(p)) isMouseOverP2 = true;
            else if (collisionRegion != null && collisionRegion.IsVisible(p)) isMouseOver = true;
            return isMouseOver || isMouseOverP1 || isMouseOverP2;
        }

        /// <summary>
        /// A press is handled over several calls: the first records the offset from pointer to the
        /// first end without moving anything, later ones move the part Contains picked, and release
        /// clears the offset.
        /// </summary>
        public void Drag(Point p, bool isMouseButtonDown)
        {
            if (!isMouseButtonDown)
            {
                dragStartVector = null;
                return;
            }
            if (dragStartVector == null) dragStartVector = new Vector(p, line.P1);
            else
            {
                // Moving one end keeps the other fixed; a whole-line drag puts the first end at
                // pointer plus offset and keeps the line's vector, so length and angle stay the
                // same.
                if (isMouseOverP1) line = new Line(p, line.P2);
                else if (isMouseOverP2) line = new Line(line.P1, p);
                else line = new Line(p + dragStartVector, line.V);
                // Fields are written directly so Reset runs once, after both ends are converted
                // back.
                p1 = Axis.Get(line.P1, false);
                p2 = Axis.Get(line.P2, false);
                Reset();
            }
        }

        public void Reset()
        {
            // All five disposable objects are made together in Reset, so a non-null pen means the
            // others exist too.
            if (pen != null) { pen.Dispose(); mouseOverPen.Dispose(); collisionRegion.Dispose(); p1CollisionRegion.Dispose(); p2CollisionRegion.Dispose(); }
            pen = new Pen(color, width);
            pen.DashStyle = dashStyle;
            // Hover pen: each RGB channel at 75 percent, truncated, fully opaque and one pixel
            // wider.
            mouseOverPen = new Pen(Color.FromArgb((int)(color.R * .75), (int)(color.G * .75), (int)(color.B * .75)), width + 1);

            line = new Line(Axis.Get(P1, false), Axis.Get(P2, false));
            // Hit area from GetRegionAround with margin 4 and the plot rectangle; each end also
            // gets an 8 by 8 square centred on it.
            collisionRegion = line.GetRegionAround(4, Axis.r);
            p1CollisionRegion = new Region(new Rectangle(line.P1.X - 4, line.P1.Y - 4, 8, 8));
            p2CollisionRegion = new Region(new Rectangle(line.P2.X - 4, line.P2.Y - 4, 8, 8));
        }

        public void Refresh()
        {
        }

        public void Paint(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (line == null) return;
            // On hover the line is drawn with the darker pen and squares 3 times the line width
            // mark both ends.
            if (isMouseOver || isMouseOverP1 || isMouseOverP2)
            {
                g.DrawLine(mouseOverPen, line.P1, line.P2);
                g.DrawRectangle(mouseOverPen, line.P1.X - width, line.P1.Y - width, width * 3, width * 3);
                g.DrawRectangle(mouseOverPen, line.P2.X - width, line.P2.Y - width, width * 3, width * 3);
            }
            else g.DrawLine(pen, line.P1, line.P2);
        }

        private static string name = "Free line";
    }
}
