using System.Collections.Generic;
using System.Drawing;

namespace WellaRio.Drawing
{
    public class MultiLabel : IDrawableElement
    {
        /// <summary>
        /// Label texts and colours are matched by index; one brush is made per colour in the
        /// constructor.
        /// </summary>
        Rectangle labelArea;
        string[] labels;
        Color[] colors;
        Font font;

        List<Brush> brushes = new List<Brush>();

        /// <summary>
        /// Labels too long for their space end in an ellipsis instead of being cut mid-glyph.
        /// </summary>
        StringFormat stringFormat = new StringFormat()
        {
            Trimming = StringTrimming.EllipsisCharacter
        };

        public MultiLabel(string[] labels, Color[] colors, Rectangle labelArea, Font font)
        {
            this.labelArea = labelArea;
            this.labels = labels;
            this.colors = colors;
            this.font = font;

            foreach (Color c in colors) brushes.Add(new SolidBrush(c));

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

        /// <summary>
        /// Draws the labels side by side from the left of labelArea, each in its colour; the one
        /// that reaches the right edge is trimmed and those after it are left out.
        /// </summary>
        public void Paint(Graphics g)
        {
            float x = labelArea.X;
            for (int i = 0; i < labels.Length && x < labelArea.Right; i++)
            {
                if (string.IsNullOrEmpty(labels[i]))
                    continue;
                float width = g.MeasureString(labels[i], font).Width;
                RectangleF area = new RectangleF(x, labelArea.Y, System.Math.Min(width, labelArea.Right - x), labelArea.Height);
                g.DrawString(labels[i], font, brushes[i], area, stringFormat);
                x += width + font.Height / 2;
            }
        }
    }
}
