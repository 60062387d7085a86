/*
 * Draws the price scale beside a chart: short tick marks and two-decimal value labels at a rounded
 * value step. Reset works out the step from the axis value range, the area height and the font,
 * rebuilds the brush and pen, and drops the cached bitmap. Paint renders into that bitmap once and
 * afterwards only copies it to axisArea.Location. Color and axisColor reach the brush and pen only
 * through Reset, so a change needs a Reset afterwards.
 */
using WellaRio;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WellaRio.Drawing
{
    public class ValueAxis : IDrawableElement
    {
        private Rectangle axisArea; // uses Logical Pixels
        private Color backColor;
        private Color axisColor;
        private Font font; // uses Physical Pixels
        private Brush brush;
        private Pen axisPen;
        private decimal stepPerValue;
        private Image cache; // contains the Value Axis

        public ValueAxis(Rectangle axisArea, Axis axis, Color foreColor, Color backColor, Color axisColor, Font font)
        {
            this.axisArea = axisArea;
            Axis = axis;
            Color = foreColor;
            this.backColor = backColor;
            this.axisColor = axisColor;
            this.font = font;
            Reset();
        }

        public Axis Axis { get; set; }

        public Color Color { get; set; }

        private void PaintToCache(Graphics g)
        {
            g.Clear(backColor);
            decimal vmin = ValuesRange.RoundUp(Axis.Y, stepPerValue);
            int offset = 0;
            while (true)
            {
                decimal v = vmin + (offset++) * stepPerValue;
                int y = Axis.GetY(v, true);
                // A GetY result of 0 ends the walk up the scale that starts at the first rounded
                // value.
                if (y == 0)
                    break;
                float hh = font.GetHeight() / 2; // Half height of the string
                // A label is drawn only if its full height fits. With a 12-pixel font, hh is 6, so
                // a value mapped 3 pixels below the top is skipped.
                if (y - hh >= Axis.r.Y && y + hh <= Axis.r.Bottom)
                {
                    g.DrawLine(axisPen, Axis.r.X, y, Axis.r.X + 4 , y); // small line
                    g.DrawString(v.ToString("F2"), font, brush, Axis.r.X + 8, y - hh);
                }
            }
        }

        public void Reset()
        {
            // The step depends on the font, so font must be assigned before the first Reset, as
            // the constructor does.
            stepPerValue = ValuesRange.GetRoundedStep(Axis.YRange, axisArea.Height, font);
            
            if (cache != null) cache.Dispose();
            cache = null; // invalidate cache

            // Rebuilt with a rectangle at Point.Empty of the same size, so cache drawing starts at
            // the origin while Paint supplies the real position through axisArea.Location.
            Axis = new Axis(Axis, new Rectangle(Point.Empty, Axis.r.Size));

            // Brush and pen are always created together, so checking brush alone is enough to
            // dispose both.
            if (brush != null) { brush.Dispose(); axisPen.Dispose(); }
            brush = new SolidBrush(Color);
            axisPen = new Pen(axisColor);
        }
        public void Refresh() { }

        public void Paint(Graphics g)
        {
            if (cache == null)
            {
                // The extra pixel in each direction keeps pixels at x = Width and y = Height
                // inside the bitmap.
                cache = new Bitmap(axisArea.Width+1, axisArea.Height+1, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                using (Graphics gg = Graphics.FromImage(cache))
                {
                    PaintToCache(gg);
                }
            }
            g.DrawImageUnscaled(cache, axisArea.Location);
        }
    }
}
