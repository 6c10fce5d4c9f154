using Shared;

namespace Shared.Infra
{
    /// <summary>
    /// Custom EventHandler for LoggingOccurred events.
    /// </summary>
    /// <param name="logMessage">The log message.</param>
    public delegate void LoggingOccurredEventHandler(string logMessage);
}
