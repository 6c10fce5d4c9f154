namespace Connection_SS
{
    public partial class FSMMessages
    {
        /// <summary>
        /// Names for the message codes above, as the layers fire them; the second name of a value
        /// is the one the transport layers use.
        /// </summary>
        public enum Message
        {
            Connect = 0,
            ActionOpen = 0,
            ConnectionSuccess = 1,
            ActionSucceeded = 1,
            Fail = 2,
            ActionFailed = 2,
            Disconnect = 3,
            ActionClose = 3,
            ActionStart = 4,
            KeepAlive = 5,
            MajorError = 6,
            MinorError = 7,
            ActionFinished = 8,
            ReconnectSuccess = 9,
            FailureOpen = 10,
            FailureReconnect = 11,
            ReadFailure = 12,
            DisconnectSuccessful = 13,
            ActionDisconnect = 13,
            InternalFailure = 14
        }
    }
}
