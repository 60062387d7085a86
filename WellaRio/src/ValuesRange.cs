using System;
using System.Drawing;
using System.Windows.Forms;

namespace WellaRio
{
    /// <summary>
    /// Helpers for choosing readable axis steps and snapping values to them.
    /// </summary>
    public class ValuesRange
    {
        // rounded values
        private static decimal[] roundedValues = new decimal[]
        {
            0.01M, 0.02M, 0.05M, 0.1M, 0.2M, 0.5M,
            1M, 2M, 5M, 10M, 20M, 50M, 
            100M, 200M, 500M, 1000M,
            2000M, 5000M, 10000M
        };

        // returns rounded step for given values range, area and used font
        public static decimal GetRoundedStep(decimal range, int area, Font font)
        {
            // Allows one label per two font heights, e.g. 300 px with a 15 px font gives 10
            // labels, and at least one.
            int maxCount = Math.Max(1, (int)(area / (font.GetHeight() * 2f)));

            decimal minimalStep = range / maxCount;

            // If no listed value exceeds minimalStep, the unrounded step is returned.
            for (int i = 0; i < roundedValues.Length; i++)
            {
                // select the first suitable value that is larger than minimalStep
                if (roundedValues[i] > minimalStep)
                {
                    minimalStep = roundedValues[i];
                    break;
                }
            }

            return minimalStep;
        }

        private static decimal Round(decimal price, decimal priceUnits)
        {
            // Truncates toward zero, e.g. 7.37 with unit 0.05 gives 7.35.
            int priceInTicks = (int)(price / priceUnits);
            decimal roundedPrice = priceInTicks * priceUnits;
            return roundedPrice;
        }

        public static decimal RoundUp(decimal price, decimal priceUnits)
        {
            int sign = Math.Sign(price);
            price = Math.Abs(price);

            // Works on the magnitude, so negatives round away from zero.
            decimal roundedPrice = Round(price, priceUnits);
            if (roundedPrice < price)
                roundedPrice += priceUnits;

            return sign * roundedPrice;
        }

        public static decimal RoundDown(decimal price, decimal priceUnits)
        {
            int sign = Math.Sign(price);
            price = Math.Abs(price);
            
            decimal roundedPrice = Round(price, priceUnits);
            // An exact multiple is stepped down one unit, e.g. 7.35 with 0.05 gives 7.30, so the
            // result is always strictly below the magnitude.
            if (roundedPrice == price)
                roundedPrice -= priceUnits;

            return sign * roundedPrice;
        }
    }
}
