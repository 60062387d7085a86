using System;
using System.Drawing;

namespace WellaRio
{
    public static class RectangleExtension
    {
        public static Rectangle Parse(this Rectangle rect, string s)
        {
            // Expects the Rectangle.ToString format, for example
            // "{X=10,Y=20,Width=300,Height=200}".
            if (!s.StartsWith("{") || !s.EndsWith("}"))
                throw new ArgumentException("Can not parse string", "s");

            // Strips the braces and splits on commas, so exactly four fields must remain.
            string[] coords = s.Substring(1, s.Length - 2).Split(',');

            if (coords.Length != 4)
                throw new ArgumentException("Can not parse string", "s");

            try
            {
                // We remove the first two letters and get the number of the x variable
                int x = int.Parse(coords[0].Substring(2));
                
                // We remove the first two and get the number of the y variable
                int y = int.Parse(coords[1].Substring(2));

                // We remove the first six and get the number of the w variable                
                int w = int.Parse(coords[2].Substring(6));

                // We remove the first seven and get the number of the h variable
                int h = int.Parse(coords[3].Substring(7));

                return new Rectangle(x, y, w, h);
            }
            catch
            {
                // Any parse failure, including a too-short field, is reported as the same argument
                // error.
                throw new ArgumentException("Can not parse string", "s");
            }
        }
    }
}
