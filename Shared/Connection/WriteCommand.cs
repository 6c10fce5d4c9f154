/*
 * Command codes numbered consecutively from Wakeup = 0 up to ReadLogger = 8.
 */
namespace Shared.Connection
{
    public enum WriteCommand
    {
        Wakeup = 0,
        Identify,
        Break,
        BillingData,
        StartCommunication,
        Password,
        Read,
        Write,
        ReadLogger
    }
}
