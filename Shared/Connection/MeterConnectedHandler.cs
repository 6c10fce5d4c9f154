using Shared.Connection.Events;

namespace Shared.Connection
{
    /// <summary>
    /// Declaration of the delegate that describes a method to execute when a Meter is connected event is raised
    /// </summary>
    /// <param name="sender">The object raising the event</param>
    /// <param name="e">Information about what Meter was connected</param>
    public delegate void MeterConnectedHandler(object sender, MeterConnectedEventArgs e);
}
