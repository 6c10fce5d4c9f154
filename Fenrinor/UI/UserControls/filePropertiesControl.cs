using Fenrinor.Business.UserSession;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using System;
using System.Windows.Forms;

namespace Fenrinor.UI.UserControls
{
    /// <summary>
    /// filePropertiesControl, control for the file properties
    /// </summary>
    public partial class filePropertiesControl : UserControl
    {
        /// <summary>
        /// Keeps track of the users connection settings
        /// </summary>
        private UserConnectionSettings m_UserConnSetting;

        /// <summary>
        /// gets or sets the user connection setting
        /// </summary>
        public UserConnectionSettings UserConnSetting
        {
            // Must be assigned before the control's Load event, because the file location is read
            // from it only at load time.
            get { return m_UserConnSetting; }
            set { m_UserConnSetting = value; }
        }
        /// <summary>
        /// Initializes a new instance of the filePropertiesControl class
        /// </summary>
        public filePropertiesControl()
        {
            InitializeComponent();

            Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += new EventHandler(Translate);
        }

        private void Translate(object sender, EventArgs e)
        {
            this.lblLocation.Text = TextConnectionSettingsControl.FileLocation;
            this.btnBrowse.Text = TextConnectionSettingsControl.Browse;

            // The resource manager is static, so this makes every lookup through
            // TextConnectionSettingsControl case-insensitive, not only the ones in this control.
            TextConnectionSettingsControl.ResourceManager.IgnoreCase = true;
        }

        /// <summary>
        /// Event handler of the load event of the form
        /// Use to set all control values
        /// </summary>
        /// <param name="sender">the form</param>
        /// <param name="e">not used</param>
        private void filePropertiesControl_Load(object sender, EventArgs e)
        {
            try
            {
                // When no settings were assigned before loading, the box is left empty and nothing
                // is read.
                if (m_UserConnSetting != null)
                {
                    //Load the file location
                    this.txtFileLocation.Text = m_UserConnSetting.GetProperty("FileLocation");
                }
            }
            catch (Exception ex)
            {
                UTErrorWindow MyErrorWin = new UTErrorWindow(ex.Message, TextConnectionSettingsControl.Error);
                MyErrorWin.ShowDialog();
            }
        }

        /// <summary>
        /// Used to validate all controls, if the apply or ok button is clicked
        /// </summary>
        public void ValidateAllControls()
        {
            // Validated does not fire when OK or Apply is pressed, so a path still in the focused
            // box is written here.
            if (txtFileLocation.Focused)
            {
                txtFileLocation_Validated(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Event handler for the validating of the textbox Location, 
        /// Changes the user connection setting to the new textbox value
        /// </summary>
        /// <param name="sender">the textbox</param>
        /// <param name="e">not used</param>
        private void txtFileLocation_Validated(object sender, EventArgs e)
        {
            // Needs UserConnSetting to be assigned. The path is always stored under FileLayer.
            m_UserConnSetting.SetProperty("FileLocation", this.txtFileLocation.Text, LayerType.FileLayer);
        }

        /// <summary>
        /// Shows a openfiledialog, filter xml "|*.*"
        /// Sets textbox text property with the path
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">not used</param>
        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            //Create a new OpenFileDialog, set the filter to *.xml and allow only 1 file selection
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*",
                RestoreDirectory = true,
                Multiselect = false
            };

            //Sets the base dir for the OpenFileDialog in the same dir of the textbox file location
            if (!string.IsNullOrEmpty(txtFileLocation.Text))
            {
                // The dialog opens in the folder of the current path, for example
                // "C:\data\meter.xml" opens in "C:\data".
                openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(txtFileLocation.Text);
            }

            //Show the OpenFileDialog, when the result is OK.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                //Set the file to the textbox
                this.txtFileLocation.Text = openFileDialog.FileName;
                // Setting Text from code does not raise Validated, so the handler is called
                // directly to store the chosen path at once.
                txtFileLocation_Validated(this, new System.EventArgs());
            }
        }
    }
}
