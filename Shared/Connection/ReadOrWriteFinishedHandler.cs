/*
 * Outcome codes for a finished read or write, and their reporting delegate.
 */
namespace Shared.Connection
{
    public enum ReadOrWriteResult
    {
        Ok,
        Error,
        ReconnectFailed,
        NotUsed,
        /// <summary>
        /// The aliases reuse the three base values, so Failed == Error.
        /// </summary>
        Operational = Ok, Successed = Ok, OK = Ok,
        NotOk = Error, Failed = Error,
        UnablToConnect = ReconnectFailed, ConnectionBroken = ReconnectFailed
    }

    public delegate void ReadOrWriteFinishedHandler(ReadOrWriteResult result);
}
