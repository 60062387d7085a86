/*
 * Maps decimal values to vertical pixel positions in a rectangle and back, with the origin y at
 * the bottom edge and yMaximum = y + yRange at the top. Each subclass sets yScale in its
 * constructor and uses it in both directions: the linear axis as pixels per unit, the logarithmic
 * axis as pixels per power of ten. Both replace a zero range with 100.
 */
namespace WellaRio.AxisProvider
{
    using System;
    using System.Drawing;

    public abstract class DecimalAxis
    {
        public decimal y;
        public decimal yRange;
        public decimal yMaximum;
        public decimal yScale;
        public Rectangle r;
        public AxisTypeEnum axisType;

        public abstract int GetY(decimal y, bool fitInRange);
        public abstract decimal GetYValue(int y, bool fitInRange);
    }

    public class DecimalLinearAxis : DecimalAxis
    {
        public DecimalLinearAxis(decimal y, decimal yRange, Rectangle r)
        {
            this.axisType = AxisTypeEnum.DecimalLinear;
            this.y = y;
            this.yRange = yRange != 0 ? yRange : 100;
            this.yMaximum = this.y + this.yRange;
            this.r = r;
            // With r.Height 200 and yRange 50, yScale is 4 pixels per unit.
            this.yScale = this.r.Height / this.yRange;
        }

        public override int GetY(decimal y, bool fitInRange)
        {
            if (fitInRange && y < this.y)
            {
                return this.r.Bottom;
            }
            if (fitInRange && y > this.yMaximum)
            {
                return this.r.Y;
            }
            decimal diff = y - this.y;
            // Pixel rows grow downward, so higher values are subtracted from r.Bottom: with origin
            // 100 and yScale 4, value 120 lands 80 pixels above the bottom.
            return this.r.Bottom - (int)Math.Round(diff * this.yScale);
        }

        public override decimal GetYValue(int y, bool fitInRange)
        {
            if (fitInRange && y < this.r.Y)
            {
                return this.yMaximum;
            }
            if (fitInRange && y > this.r.Bottom)
            {
                return this.y;
            }
            // Inverse of GetY without rounding: pixel r.Bottom - 80 gives 100 + 80 / 4 = 120.
            decimal diff = (this.r.Bottom - y) / this.yScale;
            return diff + this.y;
        }
    }

    public class DecimalLogaritmicAxis : DecimalAxis
    {
        private decimal logY;

        public DecimalLogaritmicAxis(decimal y, decimal yRange, Rectangle r)
        {
            this.axisType = AxisTypeEnum.DecimalLogaritmic;
            this.y = y;
            // A non-positive origin is measured as if from 1, because its log is taken as 0.
            this.logY = y > 0 ? (decimal)Math.Log10((double)y) : 0;
            this.yRange = yRange != 0 ? yRange : 100;
            this.yMaximum = this.y + this.yRange;
            this.r = r;
            double diff = Math.Log10((double)this.yMaximum) - (double)this.logY;
            // yScale is pixels per decade: origin 10 and range 90 make yMaximum 100, one decade,
            // so a 200-pixel rectangle gives 200.
            this.yScale = this.r.Height / (decimal)diff;
        }

        public override int GetY(decimal y, bool fitInRange)
        {
            if (fitInRange && y < this.y)
            {
                return this.r.Bottom;
            }
            if (fitInRange && y > this.yMaximum)
            {
                return this.r.Y;
            }
            if (y == this.y)
            {
                return this.r.Bottom;
            }
            // Zero and negative values get diff 0 and sit on the bottom edge; with the numbers
            // above, about 31.62 gives 1.5 - 1 = 0.5 and lands 100 pixels up.
            decimal diff = y > 0 ? (decimal)Math.Log10((double)y) - this.logY : 0;
            return this.r.Bottom - (int)Math.Round(diff * this.yScale);
        }

        public override decimal GetYValue(int y, bool fitInRange)
        {
            if (fitInRange && y < this.r.Y)
            {
                return this.yMaximum;
            }
            if (fitInRange && y > this.r.Bottom)
            {
                return this.y;
            }
            decimal diff = (this.r.Bottom - y) / this.yScale;
            // Adds the pixel height in decades to logY and raises 10 to it, so 100 pixels up
            // returns about 31.62.
            return (decimal)Math.Pow(10, (double)(diff + this.logY));
        }
    }
}
