namespace Fenrinor.UI.UserControls {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextMeterTypeControl {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenrinor.UI.UserControls.TextMeterTypeControl", typeof(TextMeterTypeControl).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Select { get { return ResourceManager.GetString("Select", Culture); } }
        internal static string SelectMeterType { get { return ResourceManager.GetString("SelectMeterType", Culture); } }
        internal static string SelectMeterTypeText { get { return ResourceManager.GetString("SelectMeterTypeText", Culture); } }
    }
}
