/*
 * Contract for a custom chart element anchored by two chart points, P1 and P2.
 */
using WellaRio;

namespace WellaRio.Drawing
{
    public interface ITwoPointsElement : ICustomElement, IDrawableElement
    {
        ChartPoint P1 { get; set; }
        ChartPoint P2 { get; set; }
    }
}
