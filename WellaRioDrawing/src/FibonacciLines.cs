/*
 * Draws a retracement tool: a determining line between two chart points plus four horizontal
 * levels at -23.6, 50, 61.8 and 123.6 percent of its height. Reset turns the chart points into
 * screen points through Axis and rebuilds the pens, level lines and hit regions; the point
 * setters, the constructor and Drag all call it. Contains records which part lies under the
 * pointer, and those flags then choose what Drag moves and whether Paint uses the darker hover
 * pens. Drag converts moved screen ends back to chart points, which stay the stored state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using WellaRio.Settings;

namespace WellaRio.Drawing
{
    public class FibonacciLines : ITwoPointsElement, ICustomElement
    {
        [Browsable(false)]
        ColorScheme colorScheme;

        /// <summary>
        /// The display values below are read only by Reset, so a change made through their
        /// properties shows once Reset next runs.
        /// </summary>
        Color color = Color.Cyan;
        int width = 1;
        DashStyle dashStyle;
        Color determiningLineColor = Color.Gray;
        int determiningLineWidth = 1;
        DashStyle determiningLineDashStyle = DashStyle.Dash;
        Font font;

        /// <summary>
        /// Screen-space lines rebuilt by Reset: the determining line and one level line for each
        /// ratio, every level spanning the same X range as the determining line.
        /// </summary>
        Line line;
        Line line23dot6;
        Line line50;
        Line line61dot8;
        Line line123dot6;

        /// <summary>
        /// Hit areas: one covering all five lines, and an 8 by 8 square around each end that
        /// Contains checks first.
        /// </summary>
        private Region collisionRegion;
        private Region p1CollisionRegion;
        private Region p2CollisionRegion;

        Pen pen;
        Pen mouseOverPen;

        Pen determiningLinePen;
        Pen determiningLineMouseOverPen;

        bool isMouseOver = false;
        bool isMouseOverP1 = false;
        bool isMouseOverP2 = false;
        Vector dragStartVector;

        ChartPoint p1;
        [Browsable(false)]
        ChartPoint p2;

        public FibonacciLines() { }

        /// <summary>
        /// Axis is set first because Reset reads it. The P2 setter runs Reset while colour and
        /// width still hold their defaults; the final Reset rebuilds the pens with the scheme's
        /// tool colour and the given width.
        /// </summary>
        public FibonacciLines(ChartPoint p1, ChartPoint p2, ColorScheme colorScheme, int width, DashStyle dashStyle, Axis axis, Font font)
        {
            this.Axis = axis;
            // P1 goes into its field, so the levels are first worked out once both points are set.
            this.p1 = p1;
            this.P2 = p2;
            this.colorScheme = colorScheme;
            this.color = colorScheme.toolColor;
            this.width = width;
            this.dashStyle = dashStyle;
            this.font = font;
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

        [DefaultValue(typeof(Color), "Gray")]
        [Category("Display")]
        public Color DeterminingLineColor
        {
            get
            {
                return determiningLineColor;
            }
            set
            {
                determiningLineColor = value;
            }
        }

        [DefaultValue(1)]
        [Category("Display")]
        public int DeterminingLineWidth
        {
            get
            {
                return determiningLineWidth;
            }
            set
            {
                determiningLineWidth = value;
            }
        }

        [DefaultValue(typeof(DashStyle), "Dash")]
        [Category("Display")]
        public DashStyle DeterminingLineDashStyle
        {
            get
            {
                return determiningLineDashStyle;
            }
            set
            {
                determiningLineDashStyle = value;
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
        /// Clears all three flags, then sets at most one, checking the P1 square, the P2 square and
        /// the lines in that order, so where a square overlaps a line the handle wins.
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
        /// Moves the part chosen by the last Contains call. Release clears the offset; the first
        /// call with the button down only records it, and later calls move the P1 end, the P2 end,
        /// or the whole line with its first end at pointer plus offset.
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
                if (isMouseOverP1) line = new Line(p, line.P2);
                else if (isMouseOverP2) line = new Line(line.P1, p);
                else line = new Line(p + dragStartVector, line.V);
                // Writes the fields instead of the setters so Reset runs once, after both ends are
                // converted back to chart points.
                p1 = Axis.Get(line.P1, false);
                p2 = Axis.Get(line.P2, false);
                Reset();
            }
        }

        /// <summary>
        /// Returns the screen Y for a percentage of the line's height, measured upward from the end
        /// with the larger Y. For ends at Y 300 and 100: 50 gives 200, 61.8 gives 300 - 123 = 177,
        /// -23.6 gives 347 below both ends, and 123.6 gives 53 above both; the cast truncates
        /// toward zero.
        /// </summary>
        private int GetYOffset(double percent)
        {
            return Math.Max(line.P1.Y, line.P2.Y) - (int)(Math.Abs(line.P1.Y - line.P2.Y) / 100.0 * percent);
        }

        /// <summary>
        /// Old pens and regions are disposed before new ones are made; each group is created
        /// together, so one null check covers it.
        /// </summary>
        public void Reset()
        {
            if (pen != null) { pen.Dispose(); mouseOverPen.Dispose(); determiningLinePen.Dispose(); determiningLineMouseOverPen.Dispose(); }
            if (collisionRegion != null) { collisionRegion.Dispose(); p1CollisionRegion.Dispose(); p2CollisionRegion.Dispose(); }
            pen = new Pen(color, width);
            pen.DashStyle = dashStyle;
            // The hover pen is fully opaque, each RGB channel cut to 75 percent and truncated, and
            // one pixel wider; Cyan (0, 255, 255) becomes (0, 191, 191).
            mouseOverPen = new Pen(Color.FromArgb((int)(color.R * .75), (int)(color.G * .75), (int)(color.B * .75)), width + 1);
            determiningLinePen = new Pen(determiningLineColor, determiningLineWidth);
            determiningLinePen.DashStyle = determiningLineDashStyle;
            determiningLineMouseOverPen = new Pen(Color.FromArgb((int)(determiningLineColor.R * .75), (int)(determiningLineColor.G * .75), (int)(determiningLineColor.B * .75)), determiningLineWidth + 1);

            line = new Line(Axis.Get(P1, false), Axis.Get(P2, false));

            int y23dot6 = GetYOffset(-23.6);
            line23dot6 = new Line(new Point(line.P1.X, y23dot6), new Point(line.P2.X, y23dot6));
            int y50 = GetYOffset(50);
            line50 = new Line(new Point(line.P1.X, y50), new Point(line.P2.X, y50));
            int y61dot8 = GetYOffset(61.8);
            line61dot8 = new Line(new Point(line.P1.X, y61dot8), new Point(line.P2.X, y61dot8));
            int y123dot6 = GetYOffset(123.6);
            line123dot6 = new Line(new Point(line.P1.X, y123dot6), new Point(line.P2.X, y123dot6));

            // Each line's region comes from GetRegionAround with a margin of 4 and the plot
            // rectangle, and all five are unioned into one hit region.
            collisionRegion = line.GetRegionAround(4, Axis.r);
            collisionRegion.Union(line23dot6.GetRegionAround(4, Axis.r));
            collisionRegion.Union(line50.GetRegionAround(4, Axis.r));
            collisionRegion.Union(line61dot8.GetRegionAround(4, Axis.r));
            collisionRegion.Union(line123dot6.GetRegionAround(4, Axis.r));
            // Handle squares are 8 by 8 and centred on each end, running from X - 4 to X + 4.
            p1CollisionRegion = new Region(new Rectangle(line.P1.X - 4, line.P1.Y - 4, 8, 8));
            p2CollisionRegion = new Region(new Rectangle(line.P2.X - 4, line.P2.Y - 4, 8, 8));
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Draws nothing until Reset has built the line. While any flag from Contains is set, lines
        /// and labels use the hover pens and end squares are added.
        /// </summary>
        public void Paint(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (line == null) return;
            if (isMouseOver || isMouseOverP1 || isMouseOverP2)
            {
                g.DrawLine(determiningLineMouseOverPen, line.P1, line.P2);

                // Each label starts at its level's left-most X and sits the font height plus 2
                // pixels above the line.
                g.DrawString("-23.6%", font, mouseOverPen.Brush, Math.Min(line23dot6.P1.X, line23dot6.P2.X), line23dot6.P1.Y - font.Height - 2);
                g.DrawLine(mouseOverPen, line23dot6.P1, line23dot6.P2);
                g.DrawString("50%", font, mouseOverPen.Brush, Math.Min(line50.P1.X, line50.P2.X), line50.P1.Y - font.Height - 2);
                g.DrawLine(mouseOverPen, line50.P1, line50.P2);
                g.DrawString("61.8%", font, mouseOverPen.Brush, Math.Min(line61dot8.P1.X, line61dot8.P2.X), line61dot8.P1.Y - font.Height - 2);
                g.DrawLine(mouseOverPen, line61dot8.P1, line61dot8.P2);
                g.DrawString("123.6%", font, mouseOverPen.Brush, Math.Min(line123dot6.P1.X, line123dot6.P2.X), line123dot6.P1.Y - font.Height - 2);
                g.DrawLine(mouseOverPen, line123dot6.P1, line123dot6.P2);

                // The end square starts width pixels up and left of the end and is 3 times width
                // across, so its size follows the line width rather than the fixed 8 pixel hit
                // square.
                g.DrawRectangle(determiningLineMouseOverPen, line.P1.X - width, line.P1.Y - width, width * 3, width * 3);
                g.DrawRectangle(determiningLineMouseOverPen, line.P2.X - width, line.P2.Y - width, width * 3, width * 3);
            }
            else
            {
                g.DrawLine(determiningLinePen, line.P1, line.P2);

                g.DrawString("-23.6%", font, pen.Brush, Math.Min(line23dot6.P1.X, line23dot6.P2.X), line23dot6.P1.Y - font.Height - 2);
                g.DrawLine(pen, line23dot6.P1, line23dot6.P2);
                g.DrawString("50%", font, pen.Brush, Math.Min(line50.P1.X, line50.P2.X), line50.P1.Y - font.Height - 2);
                g.DrawLine(pen, line50.P1, line50.P2);
                g.DrawString("61.8%", font, pen.Brush, Math.Min(line61dot8.P1.X, line61dot8.P2.X), line61dot8.P1.Y - font.Height - 2);
                g.DrawLine(pen, line61dot8.P1, line61dot8.P2);
                g.DrawString("123.6%", font, pen.Brush, Math.Min(line123dot6.P1.X, line123dot6.P2.X), line123dot6.P1.Y - font.Height - 2);
                g.DrawLine(pen, line123dot6.P1, line123dot6.P2);
            }
        }

        private static string name = "Fibonacci lines";
    }
}
