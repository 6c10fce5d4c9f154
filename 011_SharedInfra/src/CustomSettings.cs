using System;
using System.Configuration;

namespace Shared.Infra
{
    /// <summary>
    /// Program options. LoggingEnabled: when on, the Logger layer is put into the connection stack
    /// (and the formula texts are shown). It is the appSettings key "LoggingEnabled" of the
    /// program's .config file, unless the start sets Logging.
    /// </summary>
    public static class CustomSettings
    {
        public static bool? Logging;

        public static bool LoggingEnabled()
        {
            return Logging ?? string.Equals(ConfigurationManager.AppSettings["LoggingEnabled"], "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
