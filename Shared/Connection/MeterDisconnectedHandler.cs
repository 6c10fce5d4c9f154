namespace Shared.Connection
{
    /// <summary>
    /// Delegate for a Meter Disconnected event.
    /// </summary>
    public delegate void MeterDisconnectedHandler();
}
