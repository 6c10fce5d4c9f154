/*
 * Moves meter object values between the text kept in a session file and the fixed-width text sent
 * to a meter, and checks stored values against their definitions. Each value is tied to its
 * definition by code: the definition supplies the format (such as I, F, DS7, TS7 or DS13) and the
 * unit, and the ProgrammingMode entry supplies the value. ReadValue turns stored dates and times
 * into the compact meter form and then pads numbers through FormatAsDeviceValue. WriteValue runs
 * the reverse path through FormatAsFileValue and stores the result in place. The class holds no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Shared.Business.Reports;
using Shared.Infra.MeterObjectFormat;

namespace Shared.Infra.SessionFile
{
    /// <summary>
    /// Handles session file.
    /// </summary>
    public class SessionFileHandler
    {
        /// <summary>
        /// Validates the meter objects against definitions.
        /// </summary>
        /// <param name="repMeterFile">The rep meter file.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public static bool ValidateMeterObjectsAgainstDefinitions(RepMeterFile repMeterFile, out List<string> errors)
        {
            // Every ProgrammingMode entry is checked instead of stopping at the first failure, so
            // errors collects the code of each entry that has no definition or whose value fails
            // its format.
            bool isValid = true;
            errors = new List<string>();
            foreach (RepMeterObjectValue value in repMeterFile.ProgrammingMode)
            {
                RepMeterObjectDefinition def = GetMeterObjectDefinition(value.Code, repMeterFile.MeterObjectDefinitions);
                if (def == null)
                {
                    isValid = false;
                    errors.Add(value.Code);
                    continue;
                }
                // Date and time formats start with none of I, F or S, so ParseValue marks them
                // invalid and ValidateValue then returns false for them.
                FormatInfo format = FormatInfoParser.ParseValue(def.Format);
                if (format == null)
                {
                    errors.Add(value.Code);
                    continue;
                }
                bool valueIsValid = FormatInfoValidator.ValidateValue(value.Value, def.Format, format);
                isValid &= valueIsValid;
                if (!valueIsValid)
                {
                    errors.Add(value.Code);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Gets the meter object definition.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="meterObjectDefinitions">The meter object definitions.</param>
        /// <returns></returns>
        private static RepMeterObjectDefinition GetMeterObjectDefinition(string code, IEnumerable<RepMeterObjectDefinition> meterObjectDefinitions)
        {
            // Codes are compared with case-sensitive string equality; the first definition with
            // the code wins, and null means there is none.
            foreach (RepMeterObjectDefinition definition in meterObjectDefinitions)
            {
                if (definition.Code == code)
                {
                    return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="meterFile">The meter file.</param>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public static string ReadValue(string code, RepMeterFile meterFile, out string unit)
        {
            var result = string.Empty;
            var found = false;
            var format = string.Empty;
            unit = string.Empty;
            foreach (var meterObjectDefinition in meterFile.MeterObjectDefinitions)
            {
                if (meterObjectDefinition.Code == code)
                {
                    unit = meterObjectDefinition.Unit;
                    format = meterObjectDefinition.Format;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new KeyNotFoundException("Could not find MeterObjectDefinition for meterObject '" + code + "'");
            }

            // The flag is reused for the second lookup, so it must be cleared here; otherwise a
            // missing value would pass as found.
            found = false;
            foreach (var meterObjectValue in meterFile.ProgrammingMode)
            {
                if (meterObjectValue.Code == code)
                {
                    result = meterObjectValue.Value;
                    // Dates, times and date-times are stored in display form and turned into the
                    // compact form (DST-prefixed for dates and times) before padding.
                    switch (format)
                    {
                        case ("DS7"):
                            result = ConvertDate(result);
                            break;
                        case ("TS7"):
                            result = ConvertTime(result);
                            break;
                        case ("DS13"):
                            // DS13 has no DST prefix: the stored value is parsed in either the
                            // compact yyMMddHHmmss form or the culture's display form, and it is
                            // always written back compact.
                            result = ParseFileDateTime(result, "yyMMddHHmmss").ToString("yyMMddHHmmss", CultureInfo.InvariantCulture);
                            break;
                    }
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new KeyNotFoundException("Could not find MeterObjectValue for meterObject '" + code + "'");
            }

            // Dates and times come out of this call unchanged because their formats start with
            // neither F nor I; numbers are padded to the definition's width.
            result = FormatAsDeviceValue(result, format);

            return result;
        }

        private static string ConvertTime(string result)
        {
            // Example: for "12:18:46 DST" the suffix is stripped for parsing, giving "121846", and
            // the suffix check on the original text puts 1 in front, returning "1121846".
            string hms = ParseFileDateTime(result, "HH:mm:ss").ToString("HHmmss", CultureInfo.InvariantCulture);

            var dst = "0";
            if (result.EndsWith(" DST"))
            {
                dst = "1";
            }
            result = dst + hms;
            return result;
        }

        private static string ConvertDate(string result)
        {
            // Accepts dd-MM-yyyy and dd.MM.yyyy before falling back to culture parsing:
            // "10-09-2009" becomes "090910" and, with no DST suffix, "0090910".
            string ymd = ParseFileDateTime(result, "dd-MM-yyyy", "dd.MM.yyyy").ToString("yyMMdd", CultureInfo.InvariantCulture);

            var dst = "0";
            if (result.EndsWith(" DST"))
            {
                dst = "1";
            }
            result = dst + ymd;
            return result;
        }

        /// <summary>
        /// The form FormatAsFileDate/FormatAsFileTime write (and the de-DE form) in any culture; else the display form of
        /// the culture the program runs under, in which the session was saved (en-US "3/9/2024", "12:18:46 PM").
        /// </summary>
        private static DateTime ParseFileDateTime(string text, params string[] fileForms)
        {
            text = text.Replace(" DST", string.Empty);
            DateTime value;
            // If neither exact form matches, DateTime.Parse with the system culture is tried, and
            // it throws FormatException on text that culture cannot read.
            return DateTime.TryParseExact(text, fileForms, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.Parse(text, LocalizationManager.Instance.SystemCulture);
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="value">The value.</param>
        /// <param name="meterFile">The meter file.</param>
        /// <returns></returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        /// Could not find MeterObjectDefinition for meterObject '" + code + "'
        /// or
        /// Could not find MeterObjectValue for meterObject '" + code + "'
        /// </exception>
        public static RepMeterFile WriteValue(string code, string value, RepMeterFile meterFile)
        {
            var found = false;
            var format = string.Empty;

            foreach (var meterObjectDefinition in meterFile.MeterObjectDefinitions)
            {
                if (meterObjectDefinition.Code == code)
                {
                    format = meterObjectDefinition.Format;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new KeyNotFoundException("Could not find MeterObjectDefinition for meterObject '" + code + "'");
            }

            // Conversion runs before the value lookup, so a value that cannot be converted throws
            // before the file is touched. The update below changes the passed meterFile in place
            // and returns that same object.
            value = FormatAsFileValue(value, format);

            found = false;
            foreach (var meterObjectValue in meterFile.ProgrammingMode)
            {
                if (meterObjectValue.Code == code)
                {
                    meterObjectValue.Value = value;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new KeyNotFoundException("Could not find MeterObjectValue for meterObject '" + code + "'");
            }

            return meterFile;
        }

        /// <summary>
        /// Formats as file value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        internal static string FormatAsFileValue(string value, string format)
        {
            if (format.StartsWith("F"))
            {
                return FormatAsFileFloat(value, format);
            }
            if (format.StartsWith("I"))
            {
                // Integers are normalised through int.Parse, so "-0042" is stored as "-42"; text
                // that is not an int, or that overflows one, throws.
                return int.Parse(value).ToString(CultureInfo.InvariantCulture);
            }
            switch (format)
            {
                case ("DS7"):
                    return FormatAsFileDate(value);
                case ("TS7"):
                    return FormatAsFileTime(value);
                default:
                    // String and DS13 values are stored as given.
                    return value;
            }
        }

        private static string FormatAsFileTime(string value)
        {
            // Input is the compact DST-flag form and must be at least seven characters: "1212155"
            // gives "21:21:55 DST", and a first digit other than 1 drops the suffix.
            var dst = int.Parse(value.Substring(0, 1)); // 1
            var h = int.Parse(value.Substring(1, 2)); // 21
            var m = int.Parse(value.Substring(3, 2)); // 21
            var s = int.Parse(value.Substring(5, 2)); // 55

            var hms = string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
            return dst == 1 ? hms + " DST" : hms;
        }

        private static string FormatAsFileDate(string value)
        {
            var dst = int.Parse(value.Substring(0, 1)); // 1
            var y = int.Parse(value.Substring(1, 2)); // 09
            var m = int.Parse(value.Substring(3, 2)); // 10
            var d = int.Parse(value.Substring(5, 2)); // 10

            // Two-digit years pivot at 73: 09 becomes 2009 and 85 becomes 1985, so "1091010" gives
            // "10-10-2009 DST".
            if (y < 73)
            {
                y += 2000;
            }
            else if (y < 100)
            {
                y += 1900;
            }

            var dmy = string.Format("{0:00}-{1:00}-{2}", d, m, y);
            return dst == 1 ? dmy + " DST" : dmy;
        }

        private static string FormatAsFileFloat(string result, string format)
        {
            // The format must carry a bracketed offset such as F6(2); without one the groups are
            // empty and reading Captures[0] throws.
            var re = new Regex(@"^F(?<Length>\d{1,2})\((?<Offset>\d{1})\)");

            var m = re.Match(format);
            var length = int.Parse(m.Groups["Length"].Captures[0].Value);
            var offset = int.Parse(m.Groups["Offset"].Captures[0].Value);

            var isNegative = false;
            // Any minus sign is removed wherever it stands, and a single one is put back in front
            // at the end.
            if (result.Contains("-"))
            {
                isNegative = true;
                result = result.Replace("-", string.Empty);
            }

            // Width 11 values keep their digits with no decimal point inserted; other widths get
            // one at offset places from the right unless they have one. With F6(2), "001234" becomes
            // "12.34", "5" becomes "0.05" and "0155.00" becomes "155.00".
            result = result.TrimStart(new[] { '0' });
            // A value such as ".5" or "000.5" gets its leading zero back as "0.5".
            if (result.StartsWith("."))
            {
                result = "0" + result;
            }
            // An all-zero input trims to empty; with F6(2) it pads to "000" and ends as "0.00".
            // Width 11 values keep only the trimmed digits, so all zeros become empty there.
            if (length != 11 && !result.Contains("."))
            {
                result = result.PadLeft(offset + 1, '0');
                result = result.Insert(result.Length - offset, ".");
            }

            if (isNegative)
            {
                result = result.Insert(0, "-");
            }

            return result;
        }

        /// <summary>
        /// Formats as device value.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        internal static string FormatAsDeviceValue(string result, string format)
        {
            if (format.StartsWith("F"))
            {
                return FormatAsDeviceFloat(result, format);
            }
            return format.StartsWith("I") ? FormatAsDeviceInt(result, format) : result;
        }

        private static string FormatAsDeviceInt(string result, string format)
        {
            // Only the length is read, and a z suffix is ignored. With I5, "-42" becomes "-00042":
            // the sign sits outside the padded width, and longer input is not cut.
            var re = new Regex(@"^I(?<Length>\d{1,2})");

            var m = re.Match(format);
            var length = int.Parse(m.Groups["Length"].Captures[0].Value);

            var isNegative = false;
            if (result.Contains("-"))
            {
                isNegative = true;
                result = result.Replace("-", string.Empty);
            }

            result = result.PadLeft(length, '0');

            if (isNegative)
            {
                result = result.Insert(0, "-");
            }

            return result;
        }

        private static string FormatAsDeviceFloat(string result, string format)
        {
            var re = new Regex(@"^F(?<Length>\d{1,2})\((?<Offset>\d{1})\)");

            var m = re.Match(format);
            var length = int.Parse(m.Groups["Length"].Captures[0].Value);
            var offset = int.Parse(m.Groups["Offset"].Captures[0].Value);

            var isNegative = false;
            if (result.Contains("-"))
            {
                isNegative = true;
                result = result.Replace("-", string.Empty);
            }

            if (length != 11)
            {
                // Length digits with offset of them after the point, as the meter sends them. With
                // F6(2), "12.34" becomes "0012.34" and "5" becomes "0005.00".
                var parts = result.Replace(",", ".").Split('.');
                // The integer part is padded but never cut, and extra fraction digits are kept:
                // with F6(2), "1.234" gives "0001.234". With an offset of 0 any fraction is
                // dropped, so F6(0) turns "12.34" into "000012".
                result = parts[0].PadLeft(length - offset, '0');
                if (offset > 0)
                {
                    result += "." + (parts.Length > 1 ? parts[1] : string.Empty).PadRight(offset, '0');
                }
            }
            else
            {
                // Width 11 pads to twelve characters with no handling of the point: "123" becomes
                // "000000000123".
                result = result.PadLeft(length + 1, '0');
            }

            if (isNegative)
            {
                result = result.Insert(0, "-");
            }
            return result;
        }
    }
}
