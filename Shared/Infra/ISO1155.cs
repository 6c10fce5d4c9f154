using System.Text;

namespace Shared.Infra
{
    /// <summary>
    /// ISO 1155 block check and readable forms of protocol text.
    /// </summary>
    public static class ISO1155
    {
        public static class AsciiSet
        {
            public const char NUL = '\x00';
            public const char SOH = '\x01';
            public const char STX = '\x02';
            public const char ETX = '\x03';
            public const char EOT = '\x04';
            public const char ACK = '\x06';
            public const char NAK = '\x15';
        }

        private static readonly string[] ControlNames =
        {
            "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "TAB", "LF", "VT", "FF", "CR", "SO", "SI",
            "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US"
        };

        /// <summary>
        /// XOR of the characters after the first SOH or STX (from the start when there is none) up
        /// to and including the first ETX or EOT that ends the block.
        /// </summary>
        public static int StringBCC(string text)
        {
            int start = text.IndexOfAny(new[] { AsciiSet.SOH, AsciiSet.STX }) + 1;
            int bcc = 0;
            for (int i = start; i < text.Length; i++)
            {
                bcc ^= text[i];
                if (text[i] == AsciiSet.ETX || text[i] == AsciiSet.EOT)
                {
                    break;
                }
            }
            return bcc;
        }

        /// <summary>
        /// Control characters as [NAME] markers, e.g. "/KAM5ABC[CR][LF]"; plain text stays.
        /// </summary>
        public static string StringReadable(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c < ControlNames.Length)
                {
                    result.Append('[').Append(ControlNames[c]).Append(']');
                }
                else if (c == '\x7F')
                {
                    result.Append("[DEL]");
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// The text on one log line, control characters as [NAME] markers.
        /// </summary>
        public static string StringPrintable(string text)
        {
            return StringReadable(text);
        }
    }
}
