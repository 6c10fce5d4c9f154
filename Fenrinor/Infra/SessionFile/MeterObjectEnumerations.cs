/*
 * Keeps a process-wide map from a code to a key-to-value dictionary and translates between keys
 * and values through it, with every access serialized by one lock. TranslateToKey registers the
 * dictionary it is given before searching, so later TranslateToValue calls for that code can map
 * back.
 */
using System.Collections.Generic;

namespace Fenrinor.Infra.SessionFile
{
    public static class MeterObjectEnumerations
    {
        private static readonly object EnumerationLock = new object();
        private static readonly Dictionary<string, Dictionary<string, string>> Enumerations = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Replaces any earlier dictionary for the code; the caller's dictionary object itself is
        /// stored, not a copy.
        /// </summary>
        public static void AddEnumeration(string code, Dictionary<string, string> enumeration)
        {
            lock (EnumerationLock)
            {
                if (Enumerations.ContainsKey(code))
                {
                    Enumerations.Remove(code);
                }

                Enumerations.Add(code, enumeration);
            }            
        }

        public static Dictionary<string, string> GetEnumeration(string code)
        {
            lock (EnumerationLock)
            {
                return Enumerations.ContainsKey(code) ? Enumerations[code] : null;
            }
        }

        /// <summary>
        /// Calling AddEnumeration while already holding the lock works because Monitor locks are
        /// reentrant. Returns the first key whose value equals value, or value unchanged when
        /// nothing matches or enumerations is null.
        /// </summary>
        public static string TranslateToKey(string code, string value, Dictionary<string, string> enumerations)
        {
            lock (EnumerationLock)
            {
                if (enumerations != null)
                {
                    AddEnumeration(code, enumerations);

                    foreach (KeyValuePair<string, string> enumeration in  enumerations)
                    {
                        if (enumeration.Value == value)
                        {
                            return enumeration.Key;
                        }
                    }                
                }
                
                return value;
            }
        }

        public static string TranslateToValue(string code, string key)
        {
            lock (EnumerationLock)
            {
                if (Enumerations.ContainsKey(code))
                {
                    Dictionary<string, string> enumeration = Enumerations[code];

                    // An unknown code or key falls back to returning key itself.
                    return enumeration.ContainsKey(key) ? enumeration[key] : key;
                }

                return key;
            }
        }
    }
}
