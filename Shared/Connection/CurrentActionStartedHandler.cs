using Shared.Connection.Events;

namespace Shared.Connection
{
    /// <summary>
    /// Declaration of the delegate that describes a method to execute when the CurrentActonStarted event is raised.
    /// The CurrentActionStarted event is raised when the client executes some action (Wakeup, Identify, Programming, etc...)
    /// </summary>
    /// <param name="sender">The object raising the event</param>
    /// <param name="e">Information about the state of the action being performed by the client application</param>
    public delegate void CurrentActionStartedHandler(object sender, CurrentActionEventArgs e);
}
