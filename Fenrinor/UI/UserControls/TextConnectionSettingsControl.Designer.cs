namespace Fenrinor.UI.UserControls {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextConnectionSettingsControl {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenrinor.UI.UserControls.TextConnectionSettingsControl", typeof(TextConnectionSettingsControl).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AnswerBusy { get { return ResourceManager.GetString("AnswerBusy", Culture); } }
        internal static string AnswerConnected { get { return ResourceManager.GetString("AnswerConnected", Culture); } }
        internal static string AnswerError { get { return ResourceManager.GetString("AnswerError", Culture); } }
        internal static string AnswerNoCarrier { get { return ResourceManager.GetString("AnswerNoCarrier", Culture); } }
        internal static string AnswerReady { get { return ResourceManager.GetString("AnswerReady", Culture); } }
        internal static string Browse { get { return ResourceManager.GetString("Browse", Culture); } }
        internal static string DataBits { get { return ResourceManager.GetString("DataBits", Culture); } }
        internal static string DialInitialisation { get { return ResourceManager.GetString("DialInitialisation", Culture); } }
        internal static string Error { get { return ResourceManager.GetString("Error", Culture); } }
        internal static string FileLocation { get { return ResourceManager.GetString("FileLocation", Culture); } }
        internal static string GeneralProperties { get { return ResourceManager.GetString("GeneralProperties", Culture); } }
        internal static string IpAddress { get { return ResourceManager.GetString("IpAddress", Culture); } }
        internal static string MeterAddress { get { return ResourceManager.GetString("MeterAddress", Culture); } }
        internal static string MeterTypeGroup { get { return ResourceManager.GetString("MeterTypeGroup", Culture); } }
        internal static string ModemCommands { get { return ResourceManager.GetString("ModemCommands", Culture); } }
        internal static string ModemInitialisation { get { return ResourceManager.GetString("ModemInitialisation", Culture); } }
        internal static string Parity { get { return ResourceManager.GetString("Parity", Culture); } }
        internal static string ParityOptionEven { get { return ResourceManager.GetString("ParityOptionEven", Culture); } }
        internal static string ParityOptionMark { get { return ResourceManager.GetString("ParityOptionMark", Culture); } }
        internal static string ParityOptionNone { get { return ResourceManager.GetString("ParityOptionNone", Culture); } }
        internal static string ParityOptionOdd { get { return ResourceManager.GetString("ParityOptionOdd", Culture); } }
        internal static string ParityOptionSpace { get { return ResourceManager.GetString("ParityOptionSpace", Culture); } }
        internal static string PhoneNumber { get { return ResourceManager.GetString("PhoneNumber", Culture); } }
        internal static string Port { get { return ResourceManager.GetString("Port", Culture); } }
        internal static string StopBits { get { return ResourceManager.GetString("StopBits", Culture); } }
        internal static string StopBitsOptionNone { get { return ResourceManager.GetString("StopBitsOptionNone", Culture); } }
        internal static string StopBitsOptionOne { get { return ResourceManager.GetString("StopBitsOptionOne", Culture); } }
        internal static string StopBitsOptionOnePointFive { get { return ResourceManager.GetString("StopBitsOptionOnePointFive", Culture); } }
        internal static string StopBitsOptionTwo { get { return ResourceManager.GetString("StopBitsOptionTwo", Culture); } }
        internal static string UserConnSettingsNotSetProperly { get { return ResourceManager.GetString("UserConnSettingsNotSetProperly", Culture); } }
    }
}
