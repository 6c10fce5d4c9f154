namespace Fenrinor.UI {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextMainForm {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenrinor.UI.TextMainForm", typeof(TextMainForm).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ConnectionLostWhileReadingData { get { return ResourceManager.GetString("ConnectionLostWhileReadingData", Culture); } }
        internal static string Error { get { return ResourceManager.GetString("Error", Culture); } }
        internal static string ModeCPasswordIncorrect { get { return ResourceManager.GetString("ModeCPasswordIncorrect", Culture); } }
        internal static string TypeNotSupported { get { return ResourceManager.GetString("TypeNotSupported", Culture); } }
    }
}
