using System.Linq;
using System.Windows.Forms;

namespace Fenrinor.UI.UserControls
{
    /// <summary>
    /// A combo box item that keeps its stored value (Text) apart from the shown text
    /// (Translation). Items are equal when their Text is equal.
    /// </summary>
    public class TranslatedItem
    {
        public TranslatedItem(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public string Translation { get; set; }

        public override string ToString()
        {
            return Translation ?? Text;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TranslatedItem;
            return other != null && other.Text == Text;
        }

        public override int GetHashCode()
        {
            return Text == null ? 0 : Text.GetHashCode();
        }

        /// <summary>
        /// Replaces each item of the combo box by a TranslatedItem of its text.
        /// </summary>
        public static void ReplaceComboBoxItems(ComboBox comboBox)
        {
            var items = comboBox.Items.Cast<object>().Select(i => (object)new TranslatedItem(i.ToString())).ToArray();
            comboBox.Items.Clear();
            comboBox.Items.AddRange(items);
        }
    }
}
