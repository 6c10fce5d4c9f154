using Fenrinor.Business.UserSession;
using Shared.Infra;
using System;
using System.Windows.Forms;

namespace Fenrinor.UI.UserControls
{
    /// <summary>
    /// The usercontrol modemPropertiesControl, is a dialog window, holding tabs with properties of the modem
    /// Implementation of controls:
    /// commandsControl has every command control
    /// generalControl has every general control
    /// </summary>
    public partial class modemPropertiesControl : UserControl
    {
        readonly modemCommandsControl modemCommands;
        readonly modemGeneralControl modemGeneral;
        UserConnectionSettings userConnSetting;

        /// <summary>
        /// Default constructor of modemPropertiesControl
        /// Creates controls and sets the values of the controls that are loaded from the xml file
        /// </summary>
        /// <param name="userSetting">a user connection settings</param>
        /// <param name="isIpModemConnection">checks if the chosen connection is an ipModem connection</param>
        public modemPropertiesControl(UserConnectionSettings userSetting, bool isIpModemConnection)
        {
            // This call is required by the Win Form Designer.
            InitializeComponent();

            // UserPaint, AllPaintingInWmPaint and DoubleBuffer together make the control paint
            // off-screen, which reduces flicker when the tabs redraw.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += new EventHandler(Translate);

            userConnSetting = userSetting;

            // Both tab controls get the same settings object, so a change made on either tab is
            // visible to the other.
            modemGeneral = new modemGeneralControl(userConnSetting, isIpModemConnection);
            modemCommands = new modemCommandsControl(userConnSetting, isIpModemConnection);

            modemGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            modemCommands.Dock = System.Windows.Forms.DockStyle.Fill;

            tbGeneralSettings.BackColor = GlobalSettings.LightGrey;
            tbModemCommands.BackColor = GlobalSettings.LightGrey;

            tbGeneralSettings.Controls.Add(modemGeneral);
            tbModemCommands.Controls.Add(modemCommands);

            // Runs after the commands control is created and placed on its tab, so the boxes exist
            // when they are filled from the settings.
            modemCommands.SetLoadedValues(userSetting);
            this.tbGeneralSettings.Focus();
        }


        /// <summary>
        /// Default constructor of modemPropertiesControl
        /// Creates controls and sets the values of the controls that are loaded from the xml file
        /// </summary>
        /// <param name="userSetting">a user connection settings</param>
        public modemPropertiesControl(UserConnectionSettings userSetting)
            : this(userSetting, false)
        {

        }

        private void Translate(object sender, EventArgs e)
        {
            tbGeneralSettings.Text = TextConnectionSettingsControl.GeneralProperties;
            tbModemCommands.Text = TextConnectionSettingsControl.ModemCommands;
        }

        /// <summary>
        /// Checks all different tab controls if a textbox has the focus
        /// When a textbox has the focus it calls the validate handler of that textbox so the
        /// changes can be used. This extra step is needed because the OK or APPLY button is pressed.
        /// The eventhandler validate of the textbox does not trigger at this time and thus isn't
        /// updated when the button is pressed.
        /// </summary>
        public void validateAllControls()
        {
            // A focused text box could be on either tab, so both tabs are asked. Only the box with
            // focus writes its value.
            modemCommands.validateAllControls();
            modemGeneral.validateAllControls();
        }
    }
}
