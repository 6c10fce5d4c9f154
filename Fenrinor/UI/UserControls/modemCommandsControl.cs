using Fenrinor.Business.UserSession;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using System;
using System.Windows.Forms;

namespace Fenrinor.UI.UserControls
{
    /// <summary>
    /// modemCommandsControl, the tab commands of the modemPropertiesControl
    /// </summary>
    public partial class modemCommandsControl : UserControl
    {
        /// <summary>
        /// Shared with the parent modemPropertiesControl and its General tab, so every tab writes
        /// into the same settings instance.
        /// </summary>
        private readonly UserConnectionSettings userConnSetting;
        private readonly bool isIpModemConnection;
        /// <summary>
        /// Constructor of the 'Commands' properties tab of the dialog modem properties form
        /// </summary>
        /// <param name="userSettings">the user connection settings</param>
        /// <param name="isIpModemConnection">checks if the chosen connection is an ipModem connection</param>
        public modemCommandsControl(UserConnectionSettings userSettings, bool isIpModemConnection)
        {
            this.InitializeComponent();
            this.userConnSetting = userSettings;
            this.isIpModemConnection = isIpModemConnection;

            // Runs once here so the labels start in the current language; the subscription below
            // relabels them whenever the language changes later.
            Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += new EventHandler(Translate);
        }

        private void Translate(object sender, EventArgs e)
        {
            this.lblModemIni.Text = TextConnectionSettingsControl.ModemInitialisation;
            this.lblDialIni.Text = TextConnectionSettingsControl.DialInitialisation;
            this.lblAnswerReady.Text = TextConnectionSettingsControl.AnswerReady;
            this.lblAnswerError.Text = TextConnectionSettingsControl.AnswerError;
            this.lblAnswerConnected.Text = TextConnectionSettingsControl.AnswerConnected;
            this.lblAnswerBusy.Text = TextConnectionSettingsControl.AnswerBusy;
            this.lblAnswerNoCarrier.Text = TextConnectionSettingsControl.AnswerNoCarrier;
        }

        #region methods
        /// <summary>
        /// sets the values of the controls
        /// </summary>
        /// <param name="userSettings">the user connection settings</param>
        public void SetLoadedValues(UserConnectionSettings userSettings)
        {
            // Errors from reading the settings are shown in an error window. They do not
            // propagate, so the parent constructor that calls this still finishes.
            try
            {
                // With no settings object, the boxes keep their designer state, which has no text.
                if (userConnSetting != null)
                {
                    this.txtModemIni.Text = userConnSetting.GetProperty("ModemInitialisation");
                    this.txtDialIni.Text = userConnSetting.GetProperty("DialInitialisation");
                    this.txtAnswerReady.Text = userConnSetting.GetProperty("AnswerReady");
                    this.txtAnswerError.Text = userConnSetting.GetProperty("AnswerError");
                    this.txtAnswerConnected.Text = userConnSetting.GetProperty("AnswerConnected");
                    this.txtAnswerBusy.Text = userConnSetting.GetProperty("AnswerBusy");
                    this.txtAnswerNoCarrier.Text = userConnSetting.GetProperty("AnswerNoCarrier");
                }
            }
            catch (Exception ex)
            {
                UTErrorWindow MyErrorWin = new UTErrorWindow(ex.Message, TextConnectionSettingsControl.Error);
                MyErrorWin.ShowDialog();
            }
        }
        #endregion methods

        #region event handlers

        /// <summary>
        /// Decides which layer each edit is stored under: false gives ModemLayer, true gives
        /// IpModemLayer. It is fixed for the control's lifetime because the flag is readonly.
        /// </summary>
        private LayerType LayerType => !isIpModemConnection ? LayerType.ModemLayer : LayerType.IpModemLayer;

        /// <summary>
        /// Eventhandler for validating the textBox txtModemIni: sets the property ModemIni
        /// </summary>
        /// <param name="sender">The textBox ModemIni</param>
        /// <param name="e">not used</param>
        private void txtModemIni_Validated(object sender, EventArgs e)
        {
            // Runs only when focus leaves the box after validation succeeds. Edits still in a
            // focused box are pushed by validateAllControls instead.
            userConnSetting.SetProperty("ModemInitialisation", this.txtModemIni.Text, LayerType);
        }

        /// <summary>
        /// Eventhandler for validating the textBox txtDialIni: sets the property DialIni
        /// </summary>
        /// <param name="sender">The textBox DialIni</param>
        /// <param name="e">not used</param>
        private void txtDialIni_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty("DialInitialisation", this.txtDialIni.Text, LayerType);
        }

        /// <summary>
        /// Eventhandler for validating the textBox txtAnswerReady: sets the property AnswerReady
        /// </summary>
        /// <param name="sender">The textBox AnswerReady</param>
        /// <param name="e">not used</param>
        private void txtAnswerReady_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty("AnswerReady", this.txtAnswerReady.Text, LayerType);
        }

        /// <summary>
        /// Eventhandler for validating the textBox txtAnswerError: sets the property AnswerError
        /// </summary>
        /// <param name="sender">The textBox AnswerError</param>
        /// <param name="e">not used</param>
        private void txtAnswerError_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty("AnswerError", this.txtAnswerError.Text, LayerType);
        }

        /// <summary>
        /// Eventhandler for validating the textBox txtAnswerConnected: sets the property AnswerConnected
        /// </summary>
        /// <param name="sender">The textBox AnswerConnected</param>
        /// <param name="e">not used</param>
        private void txtAnswerConnected_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty("AnswerConnected", this.txtAnswerConnected.Text, LayerType);
        }

        /// <summary>
        /// Eventhandler for validating the textBox txtAnswerBusy: sets the property AnswerBusy
        /// </summary>
        /// <param name="sender">The textBox AnswerBusy</param>
        /// <param name="e">not used</param>
        private void txtAnswerBusy_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty("AnswerBusy", this.txtAnswerBusy.Text, LayerType);
        }

        /// <summary>
        /// Eventhandler for validating the textBox txtAnswerNoCarrier: sets the property AnswerNoCarrier
        /// </summary>
        /// <param name="sender">The textBox AnswerNoCarrier</param>
        /// <param name="e">not used</param>
        private void txtAnswerNoCarrier_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty("AnswerNoCarrier", this.txtAnswerNoCarrier.Text, LayerType);
        }

        /// <summary>
        /// Checks when the OK or APPLY button is pressed which control has the focus
        /// and calls the appropriate validate handler to update the UserConnectionSettings
        /// of the control. This validate handler is not triggered by pressing OK or APPLY
        /// so the handler needs to be called when a button is pressed.
        /// </summary>
        public void validateAllControls()
        {
            // Validated does not fire when OK or Apply is pressed, so only the box that still has
            // focus holds an unsaved edit. At most one box can be focused, so at most one property
            // is written per call.
            if (this.txtModemIni.Focused)
            {
                txtModemIni_Validated(this, new System.EventArgs());
            }
            if (this.txtDialIni.Focused)
            {
                txtDialIni_Validated(this, new System.EventArgs());
            }
            if (this.txtAnswerReady.Focused)
            {
                txtAnswerReady_Validated(this, new System.EventArgs());
            }
            if (this.txtAnswerError.Focused)
            {
                txtAnswerError_Validated(this, new System.EventArgs());
            }
            if (this.txtAnswerConnected.Focused)
            {
                txtAnswerConnected_Validated(this, new System.EventArgs());
            }
            if (this.txtAnswerBusy.Focused)
            {
                txtAnswerBusy_Validated(this, new System.EventArgs());
            }
            if (this.txtAnswerNoCarrier.Focused)
            {
                txtAnswerNoCarrier_Validated(this, new System.EventArgs());
            }
        }
        #endregion event handlers
    }
}
