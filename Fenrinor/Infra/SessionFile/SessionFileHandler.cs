using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Fenrinor.Business.Reports.DataModel;
using Fenrinor.Infra.MeterObjectFormat;

namespace Fenrinor.Infra.SessionFile
{
    public class SessionFileHandler
    {
        /// <summary>
        /// Checks every ProgrammingMode entry without stopping at the first failure. A code is
        /// added to errors when it has no definition, its format does not parse, or its value fails
        /// the format. Returns true only when no entry failed; an empty ProgrammingMode gives true
        /// with no errors, and duplicate codes can add the same code more than once.
        /// </summary>
        public static bool ValidateMeterObjectsAgainstDefinitions(RepMeterFile repMeterFile, out List<string> errors)
        {
            var validConfiguration = true;
            errors = new List<string>();

            foreach (RepMeterObjectValue meterObjectValue in repMeterFile.ProgrammingMode)
            {
                RepMeterObjectDefinition meterObjectDefinition = GetMeterObjectDefinition(meterObjectValue.Code, repMeterFile.MeterObjectDefinitionsList);
                if (meterObjectDefinition == null)
                {
                    validConfiguration = false;
                    errors.Add(meterObjectValue.Code);
                    continue;
                }

                FormatInfo formatInfo = FormatInfoParser.ParseValue(meterObjectDefinition.Format);
                if (formatInfo == null)
                {
                    validConfiguration = false;
                    errors.Add(meterObjectValue.Code);
                }
                else
                {
                    bool validMeterObjectValue = FormatInfoValidator.ValidateValue(meterObjectValue.Value, meterObjectDefinition.Format, formatInfo);
                    // Once false, validConfiguration stays false for all remaining entries.
                    validConfiguration = validConfiguration && validMeterObjectValue;

                    if (!validMeterObjectValue)
                    {
                        errors.Add(meterObjectValue.Code);
                    }
                }
            }

            return validConfiguration;
        }

        /// <summary>
        /// Linear search that returns the first definition with an equal Code, or null.
        /// </summary>
        private static RepMeterObjectDefinition GetMeterObjectDefinition(
            string code, 
            IEnumerable<RepMeterObjectDefinition> meterObjectDefinitions)
        {
            foreach (RepMeterObjectDefinition meterObjectDefinition in meterObjectDefinitions)
            {
                if (meterObjectDefinition.Code == code)
                {
                    return meterObjectDefinition;
                }
            }

            return null;
        }  
        
        public static string ReadValue(string code, RepMeterFile meterFile, out string unit)
        {
			string result = string.Empty;
            bool meterObjectDefinitionFound = false;
            string format = string.Empty;
            unit = string.Empty;

            foreach (RepMeterObjectDefinition meterObjectDefinition in meterFile.MeterObjectDefinitionsList)
            {
                if (meterObjectDefinition.Code == code)
                {
                    unit = meterObjectDefinition.Unit;
                    format = meterObjectDefinition.Format;
                    meterObjectDefinitionFound = true;
                    break;
                }
            }

            if (!meterObjectDefinitionFound)
            {
                throw new KeyNotFoundException(
                    string.Format(@"Could not find MeterObjectDefinition for meterObject '{0}'", code));
            }

            bool meterObjectValueFound = false;

            foreach (RepMeterObjectValue meterObjectValue in meterFile.ProgrammingMode)
            {
                if (meterObjectValue.Code == code)
                {
                    result = meterObjectValue.Value;

                    if (format == "DS7")
                    {
                        result = ConvertDate(result);
                    }
                    if (format == "TS7")
                    {
                        result = ConvertTime(result);
                    }

                    meterObjectValueFound = true;
                    break;
                }
            }

            if (!meterObjectValueFound)
            {
                throw new KeyNotFoundException(
                    string.Format(@"Could not find MeterObjectValue for meterObject '{0}'", code));
            }

            result = FormatAsDeviceValue(result, format);

            return result;
        }

        /// <summary>
        /// Reads hh, mm and ss at positions 0, 3 and 6 of an "hh:mm:ss" string and puts 1 in front
        /// when it ends with " DST", otherwise 0, so "13:45:30 DST" becomes "1134530". Input
        /// shorter than eight characters throws.
        /// </summary>
        private static string ConvertTime(string result)
        {
            string hh = result.Substring(0, 2);
            string mm = result.Substring(3, 2);
            string ss = result.Substring(6, 2);
            string tmp = "0";
            if (result.EndsWith(" DST"))
            {
                tmp = "1";
            }

            return tmp + hh + mm + ss;
        }

        /// <summary>
        /// Takes the day at 0, the month at 3 and the last two year digits at 8 of a dd-mm-yyyy
        /// string, giving the flag, yy, mm and dd as seven characters. The century is dropped here,
        /// and FormatAsFileDate restores it with a pivot.
        /// </summary>
        private static string ConvertDate(string result)
        {
            string dd = result.Substring(0, 2);
            string mm = result.Substring(3, 2);
            string yy = result.Substring(8, 2);
            string tmp = "0";
            if (result.EndsWith(" DST"))
            {
                tmp = "1";
            }

            return tmp + yy + mm + dd;
        }

        /// <summary>
        /// The value is converted to the file layout before the file is touched, so a parse failure
        /// leaves meterFile unchanged. The matching ProgrammingMode entry is then updated in place,
        /// and the same meterFile instance is returned.
        /// </summary>
        public static RepMeterFile WriteValue(string code, string value, RepMeterFile meterFile)
        {
            bool meterObjectDefinitionFound = false;
            string format = string.Empty;

            foreach (RepMeterObjectDefinition meterObjectDefinition in meterFile.MeterObjectDefinitionsList)
            {
                if (meterObjectDefinition.Code == code)
                {
                    format = meterObjectDefinition.Format;
                    meterObjectDefinitionFound = true;
                    break;
                }
            }

            if (!meterObjectDefinitionFound)
            {
                throw new KeyNotFoundException(
                    string.Format(@"Could not find MeterObjectDefinition for meterObject '{0}'", code));
            }

            value = FormatAsFileValue(value, format);

            bool meterObjectValueFound = false;

            foreach (RepMeterObjectValue meterObjectValue in meterFile.ProgrammingMode)
            {
                if (meterObjectValue.Code == code)
                {
                    meterObjectValue.Value = value;
                    meterObjectValueFound = true;
                    break;
                }
            }

            if (!meterObjectValueFound)
            {
                throw new KeyNotFoundException(
                    string.Format(@"Could not find MeterObjectValue for meterObject '{0}'", code));
            }

            return meterFile;
        }

        internal static string FormatAsFileValue(string value, string format)
        {
            if (format.StartsWith("F"))
            {
                return FormatAsFileFloat(value, format);
            }
            if (format.StartsWith("I"))
            {
                // Parsing and then printing drops the padding, e.g. "-0042" becomes "-42"; text
                // that is not an Int32 throws FormatException or OverflowException.
                return Int32.Parse(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (format == "DS7")
            {
                return FormatAsFileDate(value);
            }
            if (format == "TS7")
            {
                return FormatAsFileTime(value);
            }
            return value;
        }

        /// <summary>
        /// Expects "Dhhmmss" with the DST flag first, so "1134530" becomes "13:45:30 DST"; any flag
        /// other than 1 gives no suffix.
        /// </summary>
        private static string FormatAsFileTime(string value)
        {
            int dst = Int32.Parse(value.Substring(0, 1));
            int hh  = Int32.Parse(value.Substring(1, 2));
            int mm  = Int32.Parse(value.Substring(3, 2));
            int ss  = Int32.Parse(value.Substring(5, 2));
            var res = string.Format("{0:00}:{1:00}:{2:00}", hh, mm, ss);
            if (dst == 1){
                return res + " DST";
            }else{
                return res;
            }
        }

        private static string FormatAsFileDate(string value)
        {
            int dst = Int32.Parse(value.Substring(0, 1));
            int yy = Int32.Parse(value.Substring(1, 2));
            int mm = Int32.Parse(value.Substring(3, 2));
            int dd = Int32.Parse(value.Substring(5, 2));
            // Two-digit years below 73 map to 20yy, and years from 73 to 99 map to 19yy, so 72
            // gives 2072 and 73 gives 1973.
            if (yy < 73)
            {
                yy += 2000;
            }
            else if (yy < 100)
            {
                yy += 1900;
            }
            var res = string.Format("{0:00}-{1:00}-{2:0000}", dd, mm, yy);
            if (dst == 1)
            {
                return res + " DST";
            }
            else
            {
                return res;
            }


        }

        /// <summary>
        /// A format such as F8(2) gives a digit count of 8 and a single-digit number of decimals,
        /// 2; a format that does not match the pattern throws when Captures[0] is read. Leading
        /// zeros are trimmed, the value is padded to at least offset+1 digits, and the point goes
        /// offset places from the right: "00012345" gives "123.45" and "00000005" gives "0.05".
        /// </summary>
        private static string FormatAsFileFloat(string result, string format)
        {
            var regexMatch = new Regex(@"^F(?<Length>\d{1,2})\((?<Offset>\d{1})\)");
            Match match = regexMatch.Match(format);

            int length = Int32.Parse(match.Groups["Length"].Captures[0].Value);
            int offset = Int32.Parse(match.Groups["Offset"].Captures[0].Value);

            bool negative = false;
            if (result.Contains("-"))
            {
                negative = true;
                result = result.Replace("-", string.Empty);
            }

            result = result.TrimStart('0');
            // Length 11 values come back as trimmed digits with no decimal point, and an all-zero
            // value becomes empty.
            if (length != 11)
            {
                result = result.PadLeft(offset + 1, '0');
                result = result.Insert(result.Length - offset, ".");
            }
            if (negative)
            {
                result = result.Insert(0, "-");
            }
            return result;
        }

        internal static string FormatAsDeviceValue(string result, string format)
        {
            if (format.StartsWith("F"))
            {
                return FormatAsDeviceFloat(result, format);
            }
            if (format.StartsWith("I"))
            {
                return FormatAsDeviceInt(result, format);
            }

            return result;
        }

        private static string FormatAsDeviceInt(string result, string format)
        {
            var regexMatch = new Regex(@"^I(?<Length>\d{1,2})");
            Match match = regexMatch.Match(format);

            int length = Int32.Parse(match.Groups["Length"].Captures[0].Value);

            bool negative = false;
            if (result.Contains("-"))
            {
                negative = true;
                result = result.Replace("-", string.Empty);
            }

            result = result.PadLeft(length, '0');

            if (negative)
            {
                result = result.Insert(0, "-");
            }

            return result;
        }

        private static string FormatAsDeviceFloat(string result, string format)
        {
            // Here the Offset group also captures the closing parenthesis, which is why it is
            // trimmed before parsing.
            var regexMatch = new Regex(@"^F(?<Length>\d{1,2})\((?<Offset>\d{1}\))");
            Match match = regexMatch.Match(format);

            int length = Int32.Parse(match.Groups["Length"].Captures[0].Value);
            int offset = Int32.Parse(match.Groups["Offset"].Captures[0].Value.TrimEnd(')'));

            bool negative = false;
            if (result.Contains("-"))
            {
                negative = true;
                result = result.Replace("-", string.Empty);
            }

            // Turns a decimal into an implied-point digit string: "123.4" with F8(2) has one
            // decimal, becomes "1234", gains one zero to make "12340" and is padded to "00012340".
            // Either '.' or ',' counts as the separator.
            if (length != 11)
            {
                int separatorIndex = result.IndexOfAny(new[] { '.', ',' });
                int decimals = separatorIndex < 0 ? 0 : result.Length - separatorIndex - 1;
                result = result.Replace(".", string.Empty).Replace(",", string.Empty);
                result = result + new string('0', Math.Max(0, offset - decimals));
                result = result.PadLeft(length, '0');
            }
            else
            {
                // For length 11 no decimal handling happens, and the value is padded to 12
                // characters.
                result = result.PadLeft(length + 1, '0');
            }       
            
            
            if (negative)
            {
                result = result.Insert(0, "-");
            }

            return result;
        }
    }
}
