/*
 * Contract shared by chart elements: an axis and a color, plus Reset, Refresh and Paint onto a
 * Graphics.
 */
using WellaRio;
using System.Drawing;

namespace WellaRio.Drawing
{
    public interface IDrawableElement
    {
        Axis Axis { get; set; }
        Color Color { get; set; }
        void Reset();
        void Refresh();
        void Paint(Graphics g);
    }
}
