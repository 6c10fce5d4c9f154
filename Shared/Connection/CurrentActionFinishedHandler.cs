/*
 * Delegate type of I1107's CurrentActionFinished event, passing sender and CurrentActionEventArgs.
 */
using Shared.Connection.Events;

namespace Shared.Connection
{
    public delegate void CurrentActionFinishedHandler(object sender, CurrentActionEventArgs e);
}
