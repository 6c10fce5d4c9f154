namespace Shared.Infra {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextUTSettings {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Shared.Infra.TextUTSettings", typeof(TextUTSettings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string WrongAboutBackgroundImgPath { get { return ResourceManager.GetString("WrongAboutBackgroundImgPath", Culture); } }
        internal static string WrongBackgroundImgPath { get { return ResourceManager.GetString("WrongBackgroundImgPath", Culture); } }
        internal static string WrongIconPath { get { return ResourceManager.GetString("WrongIconPath", Culture); } }
    }
}
