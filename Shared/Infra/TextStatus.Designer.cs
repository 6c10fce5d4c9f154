namespace Shared.Infra {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextStatus {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Shared.Infra.TextStatus", typeof(TextStatus).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string import { get { return ResourceManager.GetString("import", Culture); } }
        internal static string manual { get { return ResourceManager.GetString("manual", Culture); } }
    }
}
