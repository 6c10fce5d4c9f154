/*
 * Delegate for progress notifications, passing the sender and a CommunicationUpdateEventArgs.
 */
using Shared.Connection.Events;

namespace Shared.Connection
{
    public delegate void CommunicationUpdateHandler(object sender, CommunicationUpdateEventArgs e);
}
