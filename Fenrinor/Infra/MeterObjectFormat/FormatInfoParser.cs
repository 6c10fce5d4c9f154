/*
 * Turns a short format code into a FormatInfo. The leading letter I, F or S picks an integer,
 * fixed-point or string parser. Each parser matches the whole code with a regular expression that
 * reads a one- or two-digit length plus an optional marker. A mismatch is logged and reported by
 * setting IsValid to false on the returned object rather than by throwing. The methods share only
 * the static logger, and each call builds a fresh FormatInfo.
 */
using System;
using System.Text.RegularExpressions;
using log4net;

namespace Fenrinor.Infra.MeterObjectFormat
{
    /// <summary>
    /// Parses the format string to a FormatInfo object
    /// </summary>
    public class FormatInfoParser
    {
        #region Private data members
        private static readonly ILog Logger = LogManager.GetLogger("FormatInfoParser");
        #endregion

        #region Public methods
        /// <summary>
        /// Parses the format
        /// </summary>
        /// <param name="format">extended object format</param>
        /// <returns>result of parsing</returns>
        public static FormatInfo ParseValue(string format)
        {
            FormatInfo result = new FormatInfo();
            // Only the first character decides the parser, so 'I12' and 'Ix' both go to ParseInt,
            // and a null format throws here. An unknown prefix is rejected below without a log
            // entry.
            if (format.StartsWith("I"))
            {
                result = ParseInt(format);
            }
            else if (format.StartsWith("F"))
            {
                result = ParseFixedPoint(format);
            }
            else if (format.StartsWith("S"))
            {
                result = ParseString(format);
            }
            else
            {
                result.IsValid = false;
            }
            return result;
        }

        /// <summary>
        /// Parses string format
        /// </summary>
        /// <param name="format">format string</param>
        /// <returns>result</returns>
        public static FormatInfo ParseString(string format)
        {
            FormatInfo result = new FormatInfo();

            // Example: 'S12v' gives Length 12 and IsVariableLength true, while 'S123' fails
            // because the length allows at most two digits.
            Regex regex = new Regex(@"^(?<Format>[S])(?<Length>\d{1,2})(?<Variable>v)?$");

            Match matcher = regex.Match(format);
            if (matcher.Success)
            {
                result.Length = int.Parse(matcher.Groups["Length"].Captures[0].Value);
                if (matcher.Groups["Variable"].Captures.Count > 0)
                {
                    result.IsVariableLength = true;
                }
            }
            else
            {
                Logger.ErrorFormat("Invalid STRING format {0}", format);
                result.IsValid = false;
            }

            return result;
        }

        /// <summary>
        /// Parses integer format
        /// </summary>
        /// <param name="format">format string</param>
        /// <returns>result</returns>
        public static FormatInfo ParseInt(string format)
        {
            FormatInfo result = new FormatInfo();
            Regex regex = new Regex(@"^(?<Format>[I])(?<Length>\d{1,2})(?<Variable>z)?$", RegexOptions.Multiline);
            Match matcher = regex.Match(format);
            if (matcher.Success)
            {
                result.Length = int.Parse(matcher.Groups["Length"].Captures[0].Value);
                // Here a trailing z, not v, marks variable length. For example, 'I5z' gives Length
                // 5 with IsVariableLength true.
                result.IsVariableLength = matcher.Groups["Variable"].Captures.Count > 0;
            }
            else
            {
                Logger.ErrorFormat("Invalid INT format {0}", format);
                result.IsValid = false;
            }
            return result;
        }

        /// <summary>
        /// Parses fixed point format
        /// </summary>
        /// <param name="format">format string</param>
        /// <returns>result</returns>
        public static FormatInfo ParseFixedPoint(string format)
        {
            FormatInfo result = new FormatInfo();

            // Example: 'F8(2)' gives Length 8 and FixedPointOffset 2. The offset is a single
            // digit, so 'F8(12)' does not match.
            Regex regex = new Regex(@"^(?<Format>[F])(?<Length>\d{1,2})(\((?<Offset>\d)\))?$", RegexOptions.Multiline);
            Match matcher = regex.Match(format);

            // This pattern defines no Variable group, so the second test always holds and only
            // Success decides.
            if (matcher.Success && matcher.Groups["Variable"].Captures.Count == 0)
            {
                // When the parenthesised offset is absent, the offset keeps its default value.
                try
                {
                    result.Length = int.Parse(matcher.Groups["Length"].Captures[0].Value);
                    if (matcher.Groups["Offset"].Captures.Count > 0)
                    {
                        result.FixedPointOffset = int.Parse(matcher.Groups["Offset"].Captures[0].Value);
                    }
                }
                catch
                {
                    // Reached when int.Parse throws, for example on non-ASCII digits that \d also
                    // matches, and reported the same way as a pattern mismatch.
                    Logger.ErrorFormat("Invalid FIXED POINT format {0}", format);
                    result.IsValid = false;
                }
            }
            else
            {
                Logger.ErrorFormat("Invalid FIXED POINT format {0}", format);
                result.IsValid = false;
            }
            return result;
        }

        #endregion
    }
}
