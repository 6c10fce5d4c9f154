using System;
using System.Collections.Generic;

namespace Shared.Infra.SessionFile
{
    /// <summary>
    /// Provides methods for enumerating meter objects.
    /// </summary>
    public static class MeterObjectEnumerations
    {
        /// <summary>
        /// One lock guards every read and write of the shared table, so all members take it before
        /// touching Enumerations.
        /// </summary>
        private static readonly object EnumerationLock = new object();
        private static readonly Dictionary<string, Dictionary<string, string>> Enumerations = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Adds an enumeration for a given code.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="enumeration">The enumeration.</param>
        public static void AddEnumeration(string code, Dictionary<string, string> enumeration)
        {
            lock (MeterObjectEnumerations.EnumerationLock)
            {
                if (MeterObjectEnumerations.Enumerations.ContainsKey(code))
                {
                    MeterObjectEnumerations.Enumerations.Remove(code);
                }
                MeterObjectEnumerations.Enumerations.Add(code, enumeration);
            }
        }

        /// <summary>
        /// Gets the enumeration.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetEnumeration(string code)
        {
            // Returns the stored dictionary itself, so changes made by the caller show up in later
            // lookups.
            lock (MeterObjectEnumerations.EnumerationLock)
            {
                return MeterObjectEnumerations.Enumerations.ContainsKey(code) ? MeterObjectEnumerations.Enumerations[code] : null;
            }
        }

        /// <summary>
        /// Translates to key.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="value">The enumerated value.</param>
        /// <param name="enumerations">Enumerations for the value.</param>
        /// <returns></returns>
        public static string TranslateToKey(string code, string value, Dictionary<string, string> enumerations)
        {
            lock (MeterObjectEnumerations.EnumerationLock)
            {
                if (enumerations != null)
                {
                    // AddEnumeration takes the same lock again, which works because Monitor locks
                    // are reentrant on the same thread.
                    MeterObjectEnumerations.AddEnumeration(code, enumerations);
                    foreach (KeyValuePair<string, String> pair in enumerations)
                    {
                        if (pair.Value == value)
                        {
                            return pair.Key;
                        }
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Translates to value.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static string TranslateToValue(string code, string key)
        {
            lock (MeterObjectEnumerations.EnumerationLock)
            {
                if (!MeterObjectEnumerations.Enumerations.ContainsKey(code))
                {
                    return key;
                }
                Dictionary<string, string> dictionary = MeterObjectEnumerations.Enumerations[code];
                return dictionary.ContainsKey(key) ? dictionary[key] : key;
            }
        }
    }
}
