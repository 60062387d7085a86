/*
 * Converts between chart positions and pixels inside a rectangle. The horizontal axis counts bar
 * positions in a BarList, so each bar gets an equal slot whatever time gap separates it from its
 * neighbours. The vertical axis is handed to a linear or logarithmic DecimalAxis chosen at
 * construction. The constructor fixes the visible window from a start time and a bar count, and
 * every GetX/GetY call and its inverse GetXValue/GetYValue reads those fields. To use a new
 * rectangle with the same window and values, build a new Axis with the copy constructor.
 */
namespace WellaRio
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using WellaRio.AxisProvider;

    /// <summary>
    /// Horizontal positions are either bar indices ("normalized") or bar times; xNormalized is the
    /// first visible index and xMaximumNormalized is one range further on, which may lie beyond the
    /// end of the list.
    /// </summary>
    public class Axis
    {
        private DecimalAxis yAxis;
        public BarList barList;
        public DateTime x;
        public int xNormalized;
        public int xRangeNormalized;
        public DateTime xMaximum;
        public int xMaximumNormalized;
        public TimeSpan xRange;
        public decimal xScale;
        public Rectangle r;
        public bool useLocalTimeZone;
        private List<Bar> displayedList;

        public Axis(
            DateTime x,
            decimal y,
            int xRangeNormalized,
            decimal yRange,
            Rectangle r,
            BarList bl,
            AxisTypeEnum yAxisType,
            bool useLocalTimeZone)
        {
            // Any axis type other than DecimalLogaritmic gets the linear axis.
            if (yAxisType != AxisTypeEnum.DecimalLogaritmic)
            {
                this.yAxis = new DecimalLinearAxis(y, yRange, r);
            }
            else
            {
                this.yAxis = new DecimalLogaritmicAxis(y, yRange, r);
            }

            this.useLocalTimeZone = useLocalTimeZone;

            this.x = x;
            this.xRangeNormalized = xRangeNormalized;
            this.r = r;
            this.barList = bl;
            // The start time is aligned to the bar interval before lookup; if no bar has that time
            // the view, and x with it, starts at the first bar.
            this.xNormalized = this.barList.IndexOf(Bar.ToBarTime(this.x, this.barList.Interval));
            if (this.xNormalized == -1)
            {
                this.xNormalized = 0;
                if (this.barList.Count != 0)
                    this.x = this.barList[0].dateTime;
            }
            // When the maximum index passes the end of the list, xMaximum falls back to the last
            // bar's time, or to x when the list is empty, which makes xRange zero.
            this.xMaximumNormalized = this.xNormalized + this.xRangeNormalized;
            if (this.xMaximumNormalized < this.barList.Count)
            {
                this.xMaximum = this.barList[this.xMaximumNormalized].dateTime;
            }
            else
            {
                if (this.barList.Count != 0)
                {
                    this.xMaximum = this.barList[this.barList.Count - 1].dateTime;
                }
                else
                {
                    this.xMaximum = this.x;
                }
            }

            this.xRange = this.xMaximum - this.x;
            // The width is split into xRangeNormalized + 1 equal slots; a 500-pixel rectangle with
            // xRangeNormalized 99 gives xScale 5.
            this.xScale = (decimal)this.r.Width / (this.xRangeNormalized + 1);
        }

        /// <summary>
        /// Takes this axis's already adjusted x, its y origin and range (a zero range has already
        /// become 100) and its axis type, and only swaps the rectangle.
        /// </summary>
        public Axis(Axis axis, Rectangle r)
            : this(axis.x, axis.Y, axis.xRangeNormalized, axis.YRange, r, axis.barList, axis.yAxis.axisType, axis.useLocalTimeZone)
        {

        }

        public decimal Y
        {
            get
            {
                return this.yAxis.y;
            }
        }

        public decimal YRange
        {
            get
            {
                return this.yAxis.yRange;
            }
        }

        public decimal YMaximum
        {
            get
            {
                return this.yAxis.yMaximum;
            }
        }

        public decimal YScale
        {
            get
            {
                return this.yAxis.yScale;
            }
        }

        /// <summary>
        /// Built on the first read and then cached, so later changes to xNormalized,
        /// xRangeNormalized or barList don't reach it; it holds at most xRangeNormalized bars
        /// starting at xNormalized.
        /// </summary>
        public List<Bar> DisplayedList
        {
            get
            {
                if (this.displayedList != null)
                {
                    return this.displayedList;
                }
                else
                {
                    this.displayedList = this.barList.Skip(this.xNormalized).Take(this.xRangeNormalized).ToList();
                    return this.displayedList;
                }
             }
        }

        /// <summary>
        /// Both bounds are inclusive: time is checked against x..xMaximum and value against
        /// Y..YMaximum.
        /// </summary>
        public bool Contains(ChartPoint p)
        {
            if (p.x < this.x || p.x > this.xMaximum)
            {
                return false;
            }
            if (p.y < this.Y || p.y > this.YMaximum)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Index xNormalized lands one slot right of r.X; with xScale 5 and r.X 10, index
        /// xNormalized + 2 maps to round(5 * 2 + 5) + 10 = 25. With fitInRange, indexes outside
        /// xNormalized..xMaximumNormalized stick to the left or right edge.
        /// </summary>
        public int GetX(int x, bool fitInRange)
        {
            if (fitInRange && x < this.xNormalized)
            {
                return this.r.X;
            }
            else if (fitInRange && x > this.xMaximumNormalized)
            {
                return this.r.Right;
            }
            else
            {
                return (int)Math.Round(this.xScale * (x - this.xNormalized) + this.xScale) + this.r.X;
            }
        }

        /// <summary>
        /// A time with no bar is resolved by checkGap: FullCheck returns pixel 0 outright, DayOnly
        /// uses the first bar on the same calendar day, and NoCheck uses the first bar after the
        /// time. If nothing is found the index stays -1, which fitInRange pins to r.X.
        /// </summary>
        public int GetX(DateTime x, bool fitInRange, CheckGapEnum checkGap)
        {
            int index = this.barList.IndexOf(Bar.ToBarTime(x, this.barList.Interval));

            if (index == -1)
            {
                Bar insertBar = null;
                if (checkGap == CheckGapEnum.FullCheck)
                {
                    return 0;
                }
                else if (checkGap == CheckGapEnum.DayOnly)
                {
                    insertBar = this.barList.Where(b => b.dateTime.Date == x.Date).FirstOrDefault();
                }
                else
                {
                    insertBar = this.barList.Where(b => b.dateTime > x).FirstOrDefault();
                }

                if (insertBar != null)
                {
                    index = this.barList.IndexOf(insertBar);
                }
            }
            return this.GetX(index, fitInRange);
        }

        /// <summary>
        /// With NoCheck, a time that falls in a gap snaps to the next bar.
        /// </summary>
        public int GetX(DateTime x, bool fitInRange)
        {
            return this.GetX(x, fitInRange, CheckGapEnum.NoCheck);
        }

        public int GetXValueNormalized(int x, bool fitInRange = true)
        {

            if (fitInRange && x < this.r.X)
            {
                return this.xNormalized;
            }
            else if (fitInRange && x > this.r.Right)
            {
                // A view reaching past the last bar ends at the last bar.
                return Math.Min(this.xMaximumNormalized, Math.Max(0, this.barList.Count - 1));
            }

            // Inverse of GetX(int): pixel 25 with r.X 10 and xScale 5 gives round((25 - 10 - 5) /
            // 5) = 2, so index xNormalized + 2.
            int newXI = (int)Math.Round((x - this.r.X - xScale) / xScale);
            int newX = this.xNormalized + newXI;
            // The result is clamped to 0..Count-1, and an empty list yields 0.
            if (newX >= 0 && newX < this.barList.Count)
            {
                return newX;
            }
            else if (newX >= this.barList.Count)
            {
                return Math.Max(0, this.barList.Count - 1);
            }
            else
            {
                return 0;
            }
        }

        public DateTime GetXValue(int x, bool fitInRange)
        {
            int idx = this.GetXValueNormalized(x, fitInRange);
            // The test fails only for an empty list, since every path of GetXValueNormalized
            // yields a valid index otherwise, so DateTime.MinValue marks an empty list.
            if (idx < this.barList.Count)
            {
                return this.barList[idx].dateTime;
            }
            return DateTime.MinValue;
        }

        public int GetY(decimal y, bool fitInRange)
        {
            return this.yAxis.GetY(y, fitInRange);
        }

        public decimal GetYValue(int y, bool fitInRange = true)
        {
            return this.yAxis.GetYValue(y, fitInRange);
        }

        /// <summary>
        /// Goes through the NoCheck time lookup, so points at gap times are drawn on the next bar.
        /// </summary>
        public Point Get(ChartPoint p, bool fitInRange)
        {
            return new Point(this.GetX(p.x, fitInRange), this.GetY(p.y, fitInRange));
        }

        /// <summary>
        /// By default the pixel is clamped to the plot area before conversion on both axes.
        /// </summary>
        public ChartPoint Get(Point p, bool fitInRange = true)
        {
            return new ChartPoint(this.GetXValue(p.X, fitInRange), this.GetYValue(p.Y, fitInRange));
        }
    }
}
