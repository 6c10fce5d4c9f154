/*
 * Delegate type of I1107's DataMessageReceived event, delivering UtDatamessage items in its
 * arguments.
 */
using Shared.Connection.Events;

namespace Shared.Connection
{
    public delegate void DataMessageReceivedHandler(object sender, DataMessageReceivedEventArgs e);

}
