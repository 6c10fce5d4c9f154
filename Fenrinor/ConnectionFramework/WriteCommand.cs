/*
 * Command kinds: wakeup, identify, break, billing data, start, password, read, write, logger read.
 */
namespace Fenrinor.ConnectionFramework
{
    public enum WriteCommand
    {
        Wakeup,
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
