using System;
using System.Globalization;

namespace UI_material
{
    /// <summary>
    /// Values written and read as text with an SI prefix, e.g. "1.00 MHz" or "12 ns".
    /// </summary>
    public static class SItext
    {
        private static readonly string[] prefixes = { "p", "n", "u", "m", "", "k", "M", "G", "T" };

        /// <summary>
        /// Writes value x scale with the given decimals and unit, with the SI prefix that brings the
        /// number between 1 and 1000 when usePrefix is set, and a space before the unit when
        /// insertSpace is set. Zero is written without prefix.
        /// </summary>
        public static string ValueToString(double value, double scale, string unit, int decimals, bool usePrefix, bool insertSpace)
        {
            double scaled = value * scale;
            int exponent = 0;
            if (usePrefix && scaled != 0)
            {
                exponent = (int)Math.Floor(Math.Log10(Math.Abs(scaled)) / 3) * 3;
                exponent = Math.Max(-12, Math.Min(12, exponent));
                if (Math.Abs(Math.Round(scaled / Math.Pow(10, exponent), decimals)) >= 1000 && exponent < 12)
                {
                    exponent += 3;
                }
            }
            string number = (scaled / Math.Pow(10, exponent)).ToString("F" + decimals, CultureInfo.InvariantCulture);
            return number + (insertSpace ? " " : "") + prefixes[exponent / 3 + 4] + unit;
        }

        /// <summary>
        /// Reads text written as by ValueToString, with or without the unit, and returns its value
        /// times scale. Throws on text that is not a number.
        /// </summary>
        public static double GetValueFromString(string text, double scale, string unit)
        {
            string number = text.Trim();
            if (number.EndsWith(unit))
            {
                number = number.Substring(0, number.Length - unit.Length).TrimEnd();
            }
            decimal multiplier = 1;
            int prefix = number.Length > 0 ? Array.IndexOf(prefixes, number.Substring(number.Length - 1).Replace("µ", "u")) : -1;
            if (prefix >= 0)
            {
                multiplier = (decimal)Math.Pow(10, 3 * (prefix - 4));
                number = number.Substring(0, number.Length - 1);
            }
            return (double)(decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture) * multiplier * (decimal)scale);
        }
    }
}
