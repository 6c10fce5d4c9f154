/*
 * Sender-plus-DataReceivedEventArgs delegate, matching the signature of
 * IConnectionClient.DataReceivedEventHandler.
 */
namespace Shared.Connection
{
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
}
