using System.Resources;
using System.Windows.Forms;

namespace Fenrinor.UI.UserControls
{
    public static class UIHelperFuncs
    {
        /// <summary>
        /// Sets the text of the control and of every control inside it from the string table, with
        /// the control's Name as key. Controls without a key keep their text.
        /// </summary>
        public static void SetControlText(this Control control, ResourceManager rm)
        {
            string text = rm.GetString(control.Name);
            if (text != null)
                control.Text = text;

            foreach (Control child in control.Controls)
                child.SetControlText(rm);
        }
    }
}
