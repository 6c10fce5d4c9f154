// Stands in for a real IEC 62056-21 meter reached over TCP: this is the meter's memory, loaded from
// its data file (the format is described at the top of meter-data.txt).
using System;
using System.Collections.Generic;
using System.IO;

namespace MeterStandIn
{
    /// <summary>
    /// Everything the stand-in meter answers with. Values written with W5 change Values, in memory only.
    /// </summary>
    public class MeterData
    {
        public string Ident;
        public string Address = "";
        public string Operand = "";
        public string Password = "";
        public string Unknown = "(ERROR)";
        public string Denied = "(ERROR)";
        public string AnswerOk = "OK";
        public string AnswerConnect = "CONNECT";
        /// <summary>Code → value as sent, with "*unit" when it has one.</summary>
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        /// <summary>Logger code → its lines (header lines and "(...)" rows), in order.</summary>
        public readonly Dictionary<string, List<string>> Loggers = new Dictionary<string, List<string>>();
        public readonly List<string> Readout = new List<string>();

        public static MeterData Load(string path)
        {
            var data = new MeterData();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int space = line.IndexOf(' ');
                string key = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                switch (key)
                {
                    case "ident": data.Ident = rest; break;
                    case "address": data.Address = rest; break;
                    case "operand": data.Operand = rest; break;
                    case "password": data.Password = rest; break;
                    case "unknown": data.Unknown = rest; break;
                    case "denied": data.Denied = rest; break;
                    case "answer-ok": data.AnswerOk = rest; break;
                    case "answer-connect": data.AnswerConnect = rest; break;
                    case "value":
                        int open = rest.IndexOf('(');
                        if (open <= 0 || !rest.EndsWith(")"))
                        {
                            throw new FormatException("Expected 'value code(value)' in " + path + ": " + line);
                        }
                        data.Values[rest.Substring(0, open)] = rest.Substring(open + 1, rest.Length - open - 2);
                        break;
                    case "logger":
                        int split = rest.IndexOf(' ');
                        string code = split < 0 ? rest : rest.Substring(0, split);
                        if (!data.Loggers.ContainsKey(code))
                        {
                            data.Loggers[code] = new List<string>();
                        }
                        if (split > 0)
                        {
                            data.Loggers[code].Add(rest.Substring(split + 1).Trim());
                        }
                        break;
                    case "readout": data.Readout.Add(rest); break;
                    default: throw new FormatException("Unknown key '" + key + "' in " + path);
                }
            }
            if (string.IsNullOrEmpty(data.Ident))
            {
                throw new FormatException("No 'ident' line in " + path);
            }
            return data;
        }
    }
}
