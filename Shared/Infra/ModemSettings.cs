using System.IO.Ports;

namespace Shared.Infra
{
    /// <summary>
    /// Line settings of the serial port while it talks to a modem (set from the modem layer's
    /// Parity, StopBits and DataBits properties when the stack is built).
    /// </summary>
    public static class ModemSettings
    {
        public static Parity Parity = Parity.None;
        public static StopBits StopBits = StopBits.One;
        public static int DataBits = 8;
    }
}
