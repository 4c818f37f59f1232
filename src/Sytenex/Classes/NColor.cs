/*
 * Holds a colour as three integer channels and a fractional alpha, set through chained setters
 * that each return the same instance or by Parse from CSS text, and written back by ToRgba as
 * rgba(...) text, even when alpha is 1.
 */
using System;

namespace Sytenex.Classes
{
    /// <summary>
    /// A colour's red, green, blue and alpha channels, parsed from its CSS notations.
    /// </summary>
    public class NColor
    {
        public int Red;
        public int Green;
        public int Blue;
        public double Alpha = 1;

        public NColor R(int red)
        {
            Red = red;
            return this;
        }

        public NColor G(int green)
        {
            Green = green;
            return this;
        }

        public NColor B(int blue)
        {
            Blue = blue;
            return this;
        }

        public NColor A(double alpha)
        {
            Alpha = alpha;
            return this;
        }

        /// <summary>
        /// Reads rgb(…), rgba(…), #RGB, #RRGGBB, #ARGB or #AARRGGBB; the 4- and 8-digit forms put
        /// alpha first.
        /// </summary>
        public NColor Parse(string text)
        {
            text = text.Trim();
            if (text.IndexOf("#") == 0)
            {
                var hex = text.Substr(1);
                // Doubles every digit of a short form, so #F0A becomes FF00AA and #8F0A becomes
                // 88FF00AA; a 4-digit form then takes the 8-digit path below.
                if (hex.Length <= 4)
                    hex = hex.Replace(new RegularExpression("(.)", "g"), "$1$1");
                // Only eight digits carry alpha, read from the first pair: 80 gives 128 / 255,
                // about 0.5.
                Alpha = hex.Length == 8 ? Int32.Parse(hex.Substr(0, 2), 16) / 255.0 : 1;
                // The last six digits are always red, green and blue, whatever came before them.
                hex = hex.Substr(hex.Length - 6);
                Red = Int32.Parse(hex.Substr(0, 2), 16);
                Green = Int32.Parse(hex.Substr(2, 2), 16);
                Blue = Int32.Parse(hex.Substr(4, 2), 16);
                return this;
            }
            // For rgba(10, 20, 30, 0.5) the parts are "10", " 20", " 30" and " 0.5)": later parts
            // keep their leading space and the last keeps the parenthesis.
            var parts = text.Substr(text.IndexOf("(") + 1).Split(",");
            Red = Int32.Parse(parts[0], 10);
            Green = Int32.Parse(parts[1], 10);
            Blue = Int32.Parse(parts[2], 10);
            // Only a fourth part sets alpha, so rgb(...) text leaves the colour opaque.
            Alpha = parts.Length > 3 ? Double.Parse(parts[3]) : 1;
            return this;
        }

        public string ToRgba()
        {
            return String.Format("rgba({0}, {1}, {2}, {3})", Red, Green, Blue, Alpha);
        }
    }
}
