namespace Shared.Connection
{
    /// <summary>
    /// IEC 62056-21 control characters, used through (char) casts.
    /// </summary>
    public enum SpecialCharacters
    {
        SOH = 0x01,
        STX = 0x02,
        ETX = 0x03,
        EOT = 0x04,
        ACK = 0x06,
        NAK = 0x15
    }

    /// <summary>
    /// The same control characters under the name the protocol classes use.
    /// </summary>
    public enum ControlCodes
    {
        SOH = 0x01,
        STX = 0x02,
        ETX = 0x03,
        EOT = 0x04,
        ACK = 0x06,
        NAK = 0x15
    }
}
