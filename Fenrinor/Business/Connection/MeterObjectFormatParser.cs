/*
 * Reads the Format string of a meter object value and writes the result back as a FormatInfo. The
 * integer, fixed-point and string overloads match short codes such as "I5z", "F8(2)" or "S20v".
 * They take a length, an optional variable-length flag and an optional single-digit offset from
 * the code. When a code does not match, they log an error, mark the FormatInfo invalid and make
 * the value read-only. A value that has an Enumeration skips format parsing and gets a valid empty
 * FormatInfo. The bit-field, date, date-time and time overloads do nothing.
 */
using Fenrinor.Infra;
using log4net;
using System;
using System.Text.RegularExpressions;

namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// Parses the formatstring of a MOV
    /// </summary>
    public static class MeterObjectFormatParser
    {
        /// <summary>
        /// Errors go to the logger named "UI".
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("UI");

        public static void Parse(MeterObjectBitFieldValue mobfv)
        {
        }

        /// <summary>
        /// Accepts 'I', then one or two digits, then an optional 'z'. For example, "I10z" gives
        /// Length 10 and IsVariableLength true, "I7" gives Length 7, and "I123" fails because it
        /// has three digits.
        /// </summary>
        public static void Parse(MeterObjectIntegerValue moiv)
        {
            if (moiv.Enumeration == null)
            {
                var result = new FormatInfo();

                var integerRegex = new Regex(@"^(?<Format>[I])(?<Length>\d{1,2})(?<Variable>z)?$", RegexOptions.Multiline);
                var match = integerRegex.Match(moiv.Format);

                if (match.Success)
                {
                    result.Length = int.Parse(match.Groups["Length"].Captures[0].Value);
                    result.IsVariableLength = (match.Groups["Variable"].Captures.Count > 0);
                }
                else
                {
                    // The placeholders are swapped: {1} is the format text and {0} is the value's
                    // code.
                    Logger.ErrorFormat("Invalid INT format {1}, MeterObjectValue {0} is set to readonly!", moiv.Code, moiv.Format);
                    result.IsValid = false;
                    moiv.IsWriteable = false;
                }


                // The FormatInfo is assigned on both paths, so after parsing the value always has
                // one.
                moiv.FormatInfo = result;
            }
            else
            {
                Logger.WarnFormat("Skipping format parse, MeterObjectValue {0} has an enumeration", moiv.Code);
                moiv.FormatInfo = new FormatInfo { IsValid = true };
            }
        }

        /// <summary>
        /// Accepts 'F', then one or two digits, then an optional single digit in brackets. For
        /// example, "F8(2)" gives Length 8 and offset 2, while "F8(12)" fails.
        /// </summary>
        public static void Parse(MeterObjectFixedPointValue mofpv)
        {
            if (mofpv.Enumeration == null)
            {
                var result = new FormatInfo();

                var integerRegex = new Regex(@"^(?<Format>[F])(?<Length>\d{1,2})(\((?<Offset>\d)\))?$", RegexOptions.Multiline);
                var match = integerRegex.Match(mofpv.Format);

                // The pattern defines no Variable group, so its capture count is always zero and
                // the branch depends on the match alone.
                if (match.Success && match.Groups["Variable"].Captures.Count == 0)
                {
                    // A parse failure here is handled the same way as a format that does not
                    // match.
                    try
                    {
                        result.Length = int.Parse(match.Groups["Length"].Captures[0].Value);
                        // Without a bracketed offset the group has no captures, so the offset
                        // keeps its default value.
                        if (match.Groups["Offset"].Captures.Count > 0)
                        {
                            result.FixedPointOffset = Int32.Parse(match.Groups["Offset"].Captures[0].Value);
                        }
                    }
                    catch
                    {
                        Logger.ErrorFormat("Invalid FIXED POINT format {1}, MeterObjectValue {0} is set to readonly!", mofpv.Code, mofpv.Format);
                        result.IsValid = false;
                        mofpv.IsWriteable = false;
                    }
                }
                else
                {
                    Logger.ErrorFormat("Invalid FIXED POINT format {1}, MeterObjectValue {0} is set to readonly!", mofpv.Code, mofpv.Format);
                    result.IsValid = false;
                    mofpv.IsWriteable = false;
                }

                mofpv.FormatInfo = result;
            }
            else
            {
                Logger.WarnFormat("Skipping format parse, MeterObjectValue {0} has an enumeration", mofpv.Code);
                mofpv.FormatInfo = new FormatInfo { IsValid = true };
            }
        }

        public static void Parse(MeterObjectDateValue modv)
        {
        }

        public static void Parse(MeterObjectDateTimeValue modtv)
        {
        }

        public static void Parse(MeterObjectTimeValue motv)
        {
        }

        /// <summary>
        /// Accepts 'S', then one or two digits, then an optional 'v' for variable length. For
        /// example, "S20v" gives Length 20 and a variable length. This pattern is matched without
        /// the Multiline option.
        /// </summary>
        public static void Parse(MeterObjectStringValue mosv)
        {
            if (mosv.Enumeration == null)
            {
                var result = new FormatInfo();

                var stringRegex = new Regex(@"^(?<Format>[S])(?<Length>\d{1,2})(?<Variable>v)?$");
                var match = stringRegex.Match(mosv.Format);

                if (match.Success)
                {
                    result.Length = int.Parse(match.Groups["Length"].Captures[0].Value);
                    if (match.Groups["Variable"].Captures.Count > 0)
                    {
                        result.IsVariableLength = true;
                    }
                }
                else
                {
                    Logger.ErrorFormat("Invalid STRING format {1}, MeterObjectValue {0} is set to readonly!", mosv.Code, mosv.Format);
                    result.IsValid = false;
                    mosv.IsWriteable = false;
                }


                mosv.FormatInfo = result;
            }
            else
            {
                Logger.WarnFormat("Skipping format parse, MeterObjectValue {0} has an enumeration", mosv.Code);
                mosv.FormatInfo = new FormatInfo { IsValid = true };
            }
        }
    }
}
