using System;

namespace WellaRio
{
    /// <summary>
    /// A point in chart coordinates: a bar time on x and a price on y.
    /// </summary>
    public struct ChartPoint
    {
        public DateTime x;
        public decimal y;

        public ChartPoint(DateTime x, decimal y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
