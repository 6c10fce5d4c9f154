namespace Fenrinor.UI.DataControls.DataEditForms {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class TextDataEditForm {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenrinor.UI.DataControls.DataEditForms.TextDataEditForm", typeof(TextDataEditForm).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string btnCancel { get { return ResourceManager.GetString("btnCancel", Culture); } }
        internal static string btnOk { get { return ResourceManager.GetString("btnOk", Culture); } }
        internal static string cbUseCurrent { get { return ResourceManager.GetString("cbUseCurrent", Culture); } }
        internal static string groupBox1 { get { return ResourceManager.GetString("groupBox1", Culture); } }
        internal static string groupBox2 { get { return ResourceManager.GetString("groupBox2", Culture); } }
        internal static string grpbxEditValue { get { return ResourceManager.GetString("grpbxEditValue", Culture); } }
        internal static string lblMask { get { return ResourceManager.GetString("lblMask", Culture); } }
        internal static string lblNewSecondaryValue { get { return ResourceManager.GetString("lblNewSecondaryValue", Culture); } }
        internal static string lblNewValue { get { return ResourceManager.GetString("lblNewValue", Culture); } }
        internal static string lblOldSecondaryValue { get { return ResourceManager.GetString("lblOldSecondaryValue", Culture); } }
        internal static string lblOldValue { get { return ResourceManager.GetString("lblOldValue", Culture); } }
        internal static string lblPrimToSec { get { return ResourceManager.GetString("lblPrimToSec", Culture); } }
        internal static string lblSecToPrim { get { return ResourceManager.GetString("lblSecToPrim", Culture); } }
        internal static string lblSecondaryMask { get { return ResourceManager.GetString("lblSecondaryMask", Culture); } }
    }
}
