using System.Text.RegularExpressions;

namespace Shared.Infra.MeterObjectFormat
{
    /// <summary>
    /// Provides functionality for parsing format string.
    /// </summary>
    public class FormatInfoParser
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("FormatInfoParser");

        /// <summary>
        /// Parses the format of the value.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static FormatInfo ParseValue(string format)
        {
            var result = new FormatInfo();
            // Only the first character decides the branch, so a format such as DS7 or TS7 starts
            // with none of these letters and comes back marked invalid. A null format throws here.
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
        /// Parses the string format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static FormatInfo ParseString(string format)
        {
            var result = new FormatInfo();
            // Matches S, a length of one or two digits and an optional v, and must cover the whole
            // string: S12v gives Length 12 with variable length, and S8 gives Length 8.
            var re = new Regex(@"^(?<Format>[S])(?<Length>\d{1,2})(?<Variable>v)?$");
            var m = re.Match(format);
            if (m.Success)
            {
                result.Length = int.Parse(m.Groups["Length"].Captures[0].Value);
                if (m.Groups["Variable"].Captures.Count > 0)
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
        /// Parses the int format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static FormatInfo ParseInt(string format)
        {
            var result = new FormatInfo();
            // Same shape as the string pattern, with z as the variable marker: I8z gives Length 8
            // and IsVariableLength true, while I8 sets it false.
            Regex re = new Regex(@"^(?<Format>[I])(?<Length>\d{1,2})(?<Variable>z)?$", RegexOptions.Multiline);
            var m = re.Match(format);
            if (m.Success)
            {
                result.Length = int.Parse(m.Groups["Length"].Captures[0].Value);
                result.IsVariableLength = m.Groups["Variable"].Captures.Count > 0;
            }
            else
            {
                Logger.ErrorFormat("Invalid INT format {0}", format);
                result.IsValid = false;
            }
            return result;
        }

        /// <summary>
        /// Parses the fixed point format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static FormatInfo ParseFixedPoint(string format)
        {
            var result = new FormatInfo();
            // The offset is a single digit in brackets: F6(2) gives Length 6 and FixedPointOffset
            // 2, F6 leaves FixedPointOffset as it was, and F6(12) does not match.
            Regex re = new Regex(@"^(?<Format>[F])(?<Length>\d{1,2})(\((?<Offset>\d)\))?$", RegexOptions.Multiline);
            var m = re.Match(format);
            if (m.Success && m.Groups["Variable"].Captures.Count == 0)
            {
                try
                {
                    result.Length = int.Parse(m.Groups["Length"].Captures[0].Value);
                    if (m.Groups["Offset"].Captures.Count > 0)
                    {
                        result.FixedPointOffset = int.Parse(m.Groups["Offset"].Captures[0].Value);
                    }
                }
                catch
                {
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

    }
}
