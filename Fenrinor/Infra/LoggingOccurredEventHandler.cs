/*
 * Declares the handler signature that receives one logged message string.
 */
namespace Fenrinor.Infra
{
    using log4net;

    public delegate void LoggingOccurredEventHandler(string logMessage);
}
