using System;
using System.Text.RegularExpressions;

namespace Fenrinor.Infra.MeterObjectFormat
{
    /// <summary>
    /// Validates value using format info object
    /// </summary>
    public class FormatInfoValidator
    {

        #region Public methods
        /// <summary>
        /// Validates value
        /// </summary>
        /// <param name="value">extended value</param>
        /// <param name="format">extended format</param>
        /// <param name="parsedFormat">extended format object</param>
        /// <returns>result of validation</returns>
        public static bool ValidateValue(string value, string format, FormatInfo parsedFormat)
        {
            if (format.StartsWith("I"))
            {
                return ValidateIntegerValue(value, parsedFormat);
            }
            else
            {
                return ValidateFixedPointValue(value, parsedFormat);
            }
        }

        /// <summary>
        /// Validates fixed point value
        /// </summary>
        /// <param name="value">fixed point value</param>
        /// <param name="format">format object</param>
        /// <returns>result</returns>
        public static bool ValidateFixedPointValue(string value, FormatInfo format)
        {
            bool result = format.IsValid;

            // Commas count as decimal points, so '1,5' is checked like '1.5'.
            value = value.Replace(",", ".");

            if (result)
            {
                // Allows an optional minus, digits and an optional fraction, so '.5', '1.' and
                // '+1' all fail.
                Regex regex = new Regex(@"^-?\d+(\.\d+)?$", RegexOptions.Multiline);
                result = regex.IsMatch(value);
            }

            string decimalValue = string.Empty;
            if (result)
            {
                decimalValue = value.Replace(".", null);
                decimalValue = decimalValue.Replace("-", null);
                // Counts every digit: '-12.34' becomes '1234', which has length 4.
                result = decimalValue.Length <= format.Length;
            }

            if (result)
            {
                int decimalPartLength;
                int dotIndex = value.IndexOf(".", 0, StringComparison.Ordinal);
                if (dotIndex == -1)
                {
                    decimalPartLength = 0;
                }
                else
                {
                    // For '12.345', dotIndex is 2, so 6 - 2 - 1 gives 3 fraction digits.
                    decimalPartLength = (value.Length - dotIndex - 1);
                }
                // With F5(2), '123.45' passes: it has 3 integer digits, within 5 - 2, and 2
                // fraction digits, within 2. '1234.5' fails because 4 integer digits exceed 3.
                result &= decimalValue.Length - decimalPartLength <= format.Length - format.FixedPointOffset;
                result &= decimalPartLength <= format.FixedPointOffset;
            }

            return result;
        }

        /// <summary>
        /// Validates integer value
        /// </summary>
        /// <param name="value">integer value</param>
        /// <param name="format">format</param>
        /// <returns>result</returns>
        public static bool ValidateIntegerValue(string value, FormatInfo format)
        {
            int result;
            // With default styles TryParse also accepts surrounding whitespace and a leading plus
            // sign, and those characters then count toward the length below. Values outside the
            // Int32 range fail even when Length would allow them.
            bool validation = Int32.TryParse(value, out result);

            if (validation)
            {
                validation = format.IsValid;
            }

            if (validation)
            {
                value = value.Replace("-", null);
                // Example with I3: '-123' passes as 3 digits and '1234' fails.
                validation = value.Length <= format.Length;
            }

            return validation;
        }

        #endregion
    }
}
