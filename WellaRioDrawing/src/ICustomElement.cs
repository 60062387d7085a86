/*
 * Contract for a named chart element that can be hit-tested at a pixel point and dragged with the
 * mouse.
 */
using WellaRio;
using System.Drawing;

namespace WellaRio.Drawing
{
    public interface ICustomElement : IDrawableElement
    {
        string Name { get; }

        bool Contains(Point p);
        void Drag(Point p, bool isMouseButtonDown);
    }
}
