using System;
using System.Text.RegularExpressions;

namespace Shared.Infra.MeterObjectFormat
{
    /// <summary>
    /// Provides functionality for validating format string.
    /// </summary>
    public class FormatInfoValidator
    {
        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="format">The format.</param>
        /// <param name="parsedFormat">The parsed format.</param>
        /// <returns></returns>
        public static bool ValidateValue(string value, string format, FormatInfo parsedFormat)
        {
            if (format.StartsWith("I"))
            {
                return ValidateIntegerValue(value, parsedFormat);
            }
            else if (format.StartsWith("F"))
            {
                return ValidateFixedPointValue(value, parsedFormat);
            }
            return parsedFormat.IsValid;
        }

        /// <summary>
        /// Validates the fixed point value.
        /// uses format to check value
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static bool ValidateFixedPointValue(string value, FormatInfo format)
        {
            bool isValid = format.IsValid;
            // A comma is accepted as the decimal separator the same as a point.
            value = value.Replace(",", ".");
            if (isValid)
            {
                Regex re = new Regex(@"^-?\d+(\.\d+)?$", RegexOptions.Multiline);
                isValid = re.IsMatch(value);
            }
            string tmpDigits = string.Empty;
            if (isValid)
            {
                tmpDigits = value.Replace(".", null);
                tmpDigits = tmpDigits.Replace("-", null);
                isValid = tmpDigits.Length <= format.Length;
            }
            if (isValid)
            {
                int afterDotChars;
                int dotPos = value.IndexOf(".", 0, StringComparison.Ordinal);
                if (dotPos == -1)
                {
                    afterDotChars = 0;
                }
                else
                {
                    afterDotChars = (value.Length - dotPos) - 1; //skip dot
                }
                // With F6(2), "1234.5" passes: 5 digits in total, 4 before the point (at most 4),
                // 1 after (at most 2).
                isValid &= (tmpDigits.Length - afterDotChars) <= format.Length - format.FixedPointOffset;
                isValid &= afterDotChars <= format.FixedPointOffset;
            }
            return isValid;
        }

        /// <summary>
        /// Validates the integer value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static bool ValidateIntegerValue(string value, FormatInfo format)
        {
            int parsed;
            bool isValid = int.TryParse(value, out parsed);
            if (isValid)
            {
                isValid = format.IsValid;
            }
            if (isValid)
            {
                // The minus sign does not count toward the width, so "-12345" fits I5.
                value = value.Replace("-", null);
                isValid = value.Length <= format.Length;
            }
            return isValid;
        }
    }
}
