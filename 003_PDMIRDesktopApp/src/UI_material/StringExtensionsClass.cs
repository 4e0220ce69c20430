using System;
using System.Globalization;

namespace UI_material
{
    public static class StringExtensionsClass
    {
        /// <summary>
        /// Gives a zero value, written by SItext.ValueToString without prefix, the SI prefix of
        /// multiplier: "0 s" with 1e-9 gives "0 ns". Other texts are returned as they are.
        /// </summary>
        public static string forceMoltiplicatorIfZero(string text, double multiplier)
        {
            string[] parts = text.Split(new[] { ' ' }, 2);
            double value;
            if (parts.Length < 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value != 0)
            {
                return text;
            }
            string prefix = SItext.ValueToString(1, multiplier, "", 0, true, false).Substring(1);
            return parts[0] + " " + prefix + parts[1];
        }
    }
}
