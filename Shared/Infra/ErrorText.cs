using System.Collections.Generic;
using System.Linq;

namespace Shared.Infra
{
    /// <summary>
    /// Message texts of the error numbers the connection layers raise (ErrorEventArgs.ID).
    /// </summary>
    public static class ErrorText
    {
        private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
        {
            { 1, "Serial port error" },
            { 2, "Connection error" },
            { 3, "Connection lost" },
            { 4, "Write to a closed port" },
            { 103, "The meter does not answer the keep-alive" },
            { 201, "Cannot open the Ethernet connection" },
            { 203, "This connection layer cannot reconnect" },
            { 204, "Cannot open the Ethernet connection" },
            { 301, "File simulator: the session file cannot be opened" },
            { 303, "File simulator: a file cannot reconnect" },
            { 401, "Modem: line busy" },
            { 402, "Modem: no carrier" },
            { 403, "Modem: error" }
        };

        /// <summary>
        /// The text of the error, followed by its arguments, e.g. "Modem: line busy: BUSY".
        /// </summary>
        public static string GetStringByID(int id, params object[] args)
        {
            string text;
            if (!Texts.TryGetValue(id, out text))
            {
                text = "Error " + id;
            }
            var values = (args ?? new object[0]).Where(a => a != null && a.ToString() != string.Empty).ToList();
            return values.Count == 0 ? text : text + ": " + string.Join(", ", values);
        }
    }
}
