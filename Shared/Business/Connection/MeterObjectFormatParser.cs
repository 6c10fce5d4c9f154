/*
 * Turns meter database format strings into FormatInfo objects for integer, fixed-point and string
 * values, while the bit field, date, date-time and time overloads leave the object untouched. Each
 * of those three active overloads first checks Enumeration: if one is set, it skips the pattern
 * and assigns a FormatInfo marked valid. Otherwise it matches Format against a regular expression
 * and stores the length and flags on success. On failure it logs an error, marks the FormatInfo
 * invalid and makes the value read-only, and a FormatInfo is assigned in every branch.
 */
using System;
using System.Text.RegularExpressions;
using Shared.Infra;

namespace Shared.Business.Connection
{
    /// <summary>
    /// Parses the format values from the meterdatabase for handling items in a custom format
    /// </summary>
    public static class MeterObjectFormatParser
    {
        private readonly static log4net.ILog Logger = log4net.LogManager.GetLogger("UI");

        public static void Parse(MeterObjectBitFieldValue mobfv)
        {
            /* No format so far */
        }

        public static void Parse(MeterObjectIntegerValue moiv)
        {
            if (moiv.Enumeration == null)
            {
                FormatInfo fi = new FormatInfo();
                // Accepts "I", one or two digits and an optional trailing "z": "I8z" gives Length
                // 8 and IsVariableLength true, while "I123" or "i8" fail. With Multiline, a
                // matching line inside a multi-line Format also succeeds.
                Regex regex = new Regex("^(?<Format>[I])(?<Length>\\d{1,2})(?<Variable>z)?$", RegexOptions.Multiline);
                // A null Format makes Regex.Match throw ArgumentNullException instead of reaching
                // the invalid branch.
                Match match = regex.Match(moiv.Format);
                if (match.Success)
                {
                    fi.Length = Int32.Parse(match.Groups["Length"].Captures[0].Value);
                    fi.IsVariableLength = match.Groups["Variable"].Captures.Count > 0;
                }
                else
                {
                    Logger.ErrorFormat("Invalid INT format {1}, MeterObjectValue {0} is set to readonly!", moiv.Code, moiv.Format);
                    fi.IsValid = false;
                    moiv.IsWriteable = false;
                }
                moiv.FormatInfo = fi;
            }
            else
            {
                // An enumeration takes the place of the format, so writeability is left as it is
                // and the FormatInfo keeps its default length.
                Logger.WarnFormat("Skipping format parse, MeterObjectValue {0} has an enumeration", moiv.Code);
                FormatInfo fi = new FormatInfo();
                fi.IsValid = true;
                moiv.FormatInfo = fi;
            }
        }

        public static void Parse(MeterObjectFixedPointValue mofpv)
        {
            if (mofpv.Enumeration == null)
            {
                FormatInfo fi = new FormatInfo();
                // Accepts "F", one or two digits and an optional single-digit offset in
                // parentheses: "F6(2)" gives Length 6 and FixedPointOffset 2, while "F6" leaves
                // the offset at its default.
                Regex regex = new Regex("^(?<Format>[F])(?<Length>\\d{1,2})(\\((?<Offset>\\d)\\))?$", RegexOptions.Multiline);
                Match match = regex.Match(mofpv.Format);
                // The pattern has no group named Variable, so that capture count is zero and this
                // test depends only on match.Success.
                if (match.Success && match.Groups["Variable"].Captures.Count == 0)
                {
                    // A number that fails to parse is reported the same way as a pattern mismatch,
                    // making the value read-only.
                    try
                    {
                        fi.Length = Int32.Parse(match.Groups["Length"].Captures[0].Value);
                        // When the optional offset is absent, the offset keeps its default value.
                        if (match.Groups["Offset"].Captures.Count > 0)
                        {
                            fi.FixedPointOffset = Int32.Parse(match.Groups["Offset"].Captures[0].Value);
                        }
                    }
                    catch
                    {
                        Logger.ErrorFormat("Invalid FIXED POINT format {1}, MeterObjectValue {0} is set to readonly!", mofpv.Code, mofpv.Format);
                        fi.IsValid = false;
                        mofpv.IsWriteable = false;
                    }
                }
                else
                {
                    Logger.ErrorFormat("Invalid FIXED POINT format {1}, MeterObjectValue {0} is set to readonly!", mofpv.Code, mofpv.Format);
                    fi.IsValid = false;
                    mofpv.IsWriteable = false;
                }
                mofpv.FormatInfo = fi;
            }
            else
            {
                Logger.WarnFormat("Skipping format parse, MeterObjectValue {0} has an enumeration", mofpv.Code);
                FormatInfo fi = new FormatInfo();
                fi.IsValid = true;
                mofpv.FormatInfo = fi;
            }
        }

        public static void Parse(MeterObjectDateValue modv)
        {
            /* No format so far */
        }

        public static void Parse(MeterObjectDateTimeValue modtv)
        {
            /* No format so far */
        }

        public static void Parse(MeterObjectTimeValue motv)
        {
            /* No format so far */
        }

        public static void Parse(MeterObjectStringValue mosv)
        {
            if (mosv.Enumeration == null)
            {
                FormatInfo fi = new FormatInfo();
                // Unlike the other two patterns, this one has no Multiline option, so the whole
                // Format must be "S", one or two digits and an optional "v"; "S16v" gives Length
                // 16 with variable length.
                Regex regex = new Regex("^(?<Format>[S])(?<Length>\\d{1,2})(?<Variable>v)?$");
                Match match = regex.Match(mosv.Format);
                if (match.Success)
                {
                    fi.Length = Int32.Parse(match.Groups["Length"].Captures[0].Value);
                    // Without the "v" suffix, IsVariableLength keeps whatever default FormatInfo
                    // gives it.
                    if (match.Groups["Variable"].Captures.Count > 0)
                    {
                        fi.IsVariableLength = true;
                    }
                }
                else
                {
                    Logger.ErrorFormat("Invalid STRING format {1}, MeterObjectValue {0} is set to readonly!", mosv.Code, mosv.Format);
                    fi.IsValid = false;
                    mosv.IsWriteable = false;
                }
                mosv.FormatInfo = fi;
            }
            else
            {
                Logger.WarnFormat("Skipping format parse, MeterObjectValue {0} has an enumeration", mosv.Code);
                FormatInfo fi = new FormatInfo();
                fi.IsValid = true;
                mosv.FormatInfo = fi;
            }
        }
    }
}
