/*
 * Holds one named output series of an indicator: its chart points and the drawable elements built
 * over them, both created as empty lists.
 */
using System.Collections.Generic;
using WellaRio.Drawing;

namespace WellaRio.Indicators
{
    public class IndicatorValue
    {
        public IndicatorValue()
        {
            Values = new List<ChartPoint>();
            Elements = new List<IDrawableElement>();
        }
        public List<ChartPoint> Values { get; set; }
        public string Name { get; set; }
        public List<IDrawableElement> Elements { get; set; }
    }
}
