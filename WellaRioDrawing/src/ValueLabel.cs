/*
 * Marks one value on the value axis with its two-decimal text inside a rounded rectangle at the
 * matching height. The text brush is made once from foreColor in the constructor, so later color
 * changes do not affect the text. Color is handed to RoundedRectangle on every Paint. Reset and
 * Refresh do nothing here.
 */
using WellaRio;
using System.Drawing;

namespace WellaRio.Drawing
{
    /// <summary>
    /// Draws a label on the value axis
    /// </summary>
    public class ValueLabel : IDrawableElement
    {
        private Rectangle axisArea; // uses Logical Pixels
        private Brush brush;
        private Font font; // uses Physical Pixels
        private decimal value;

        public ValueLabel(decimal value, Color color, Color foreColor, Rectangle axisArea, Axis axis, Font font)
        {
            this.axisArea = axisArea;
            Axis = axis;
            brush = new SolidBrush(foreColor);
            this.font = font;
            this.value = value;
            Color = color;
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
            int y = Axis.GetY(value, true);
            // When GetY returns 0 the label is skipped entirely.
            if (y == 0)
                return;
            
            string s = value.ToString("F2");
            SizeF sizeF = g.MeasureString(s, font);
            // The box starts one pixel up and left of the text and is one pixel larger. For
            // 14-pixel-high text centred at y = 100, its top is 100 - 7 - 1 = 92 and its height is
            // 15, so it reaches 107.
            new RoundedRectangle(new RectangleF(new PointF(axisArea.X + 8 - 1, y - sizeF.Height / 2 - 1), new SizeF(sizeF.Width + 1, sizeF.Height + 1)), Color).Paint(g);
            g.DrawString(s, font, brush, axisArea.X + 8, y - sizeF.Height / 2);
        }
    }
}
