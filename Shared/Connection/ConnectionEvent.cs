namespace Shared.Connection
{
    /// <summary>
    /// The state machine message codes under the names the File and Rs232 layers fire them.
    /// </summary>
    public enum ConnectionEvent
    {
        Open = 0,
        Success = 1,
        Failure = 2,
        Close = 3,
        Execute = 4,
        ExecuteFailure = 6,
        ExecuteSuccess = 8,
        FaultOpen = 10,
        DisconnectSuccess = 13
    }

    /// <summary>
    /// Events a state machine hands to DoFireEvent, as the Ethernet layer names them.
    /// </summary>
    public static class Do
    {
        public enum Event
        {
            Success = 1,
            Close = 3,
            FailureOpen = 10,
            FailureReconnect = 11
        }
    }

    /// <summary>
    /// Events the top states hand to DoFireEvent (plain ints, passed without a cast).
    /// </summary>
    public static class ConnApi
    {
        public static class Event
        {
            public const int Disconnect = 3;
            public const int FailureOpen = 10;
        }
    }
}
