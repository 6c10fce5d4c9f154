namespace Shared.Connection
{
    /// <summary>
    /// Error numbers the connection layers raise (ErrorEventArgs.ID). MeterSession treats 1, 2, 3,
    /// 4 and 103 as a lost connection.
    /// </summary>
    public static class ErrorCode
    {
        public const int SerialPortError = 1;
        public const int ConnectionFailure = 3;
        public const int WriteToClosedPort = 4;
        public const int KeepAliveFailed = 103;
        public const int FileSimulatorConnection = 301;
        public const int FileSimulator = 303;
        public const int ModemBusy = 401;
        public const int ModemNoCarrier = 402;
        public const int ModemError = 403;
    }

    /// <summary>
    /// Error numbers of the Ethernet layer.
    /// </summary>
    public static class Error
    {
        public enum MajorErrors
        {
            NoSupportLayerReconnection = 203,
            ConnectionOpenEthernet = 204
        }
    }
}
