namespace Shared.Infra
{
    /// <summary>
    /// Program options. LoggingEnabled: when on, the Logger layer is put into the connection stack
    /// (and the formula texts are shown). It is the program setting UTSettings.LoggingEnabled
    /// (UTSettings.xml in the data folder, loaded at the start).
    /// </summary>
    public static class CustomSettings
    {
        public static bool LoggingEnabled()
        {
            return GlobalSettings.UTSettings.LoggingEnabled;
        }
    }
}
