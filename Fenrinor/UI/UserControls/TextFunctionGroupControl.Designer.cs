namespace Fenrinor.UI.UserControls {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextFunctionGroupControl {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenrinor.UI.UserControls.TextFunctionGroupControl", typeof(TextFunctionGroupControl).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ReadWriteSelectedParameters { get { return ResourceManager.GetString("ReadWriteSelectedParameters", Culture); } }
        internal static string UserSelectedParameters { get { return ResourceManager.GetString("UserSelectedParameters", Culture); } }
    }
}
