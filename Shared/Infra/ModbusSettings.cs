namespace Shared.Infra
{
    /// <summary>
    /// The command that switches a meter's Modbus off before the optical 1107 dialogue, filled from
    /// the user's Modbus settings when the stack is built. IsModemConnection is set by a modem
    /// layer in the stack.
    /// </summary>
    public static class ModbusSettings
    {
        public static bool IsModemConnection;
        public static bool SendCommand;
        public static int BaudRate = 9600;
        /// <summary>"ASCII" or "RTU".</summary>
        public static string CommandType = string.Empty;
        /// <summary>ASCII: the command text; RTU: the bytes as hex pairs.</summary>
        public static string Command = string.Empty;
        /// <summary>Pause after each part of the command, in milliseconds.</summary>
        public static int Timeout = 500;
    }
}
