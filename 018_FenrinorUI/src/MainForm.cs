using System.Windows.Forms;
using Shared.Infra;

namespace Fenrinor.UI
{
    /// <summary>
    /// The main window of the program.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "Fenrinor";
            Width = GlobalSettings.UTUserSettings.MainFormWidth;
            Height = GlobalSettings.UTUserSettings.MainFormHeight;
            WindowState = GlobalSettings.UTUserSettings.MainFormWindowState;
        }
    }
}
