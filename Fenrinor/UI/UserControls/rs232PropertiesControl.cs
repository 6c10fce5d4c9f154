/*
 * Lets the user pick a serial port for the CommChannel layer of a UserConnectionSettings.
 * UserConnSetting must be assigned before the Load event, because Load fills the drop-down from
 * GetComPorts and selects the stored Port. If it is still null, an error window is shown instead.
 * The choice is written back when the drop-down raises Validated, or through validateAllControls
 * while it still has focus.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Shared.Infra;
using static Shared.Infra.UTEnums;

namespace Fenrinor.UI.UserControls
{
    public partial class rs232PropertiesControl : UserControl
    {
        private UserConnectionSettings userConnSetting;

        /// <summary>
        /// Plain field access, so assigning a value after Load does not refill the port list.
        /// </summary>
        public UserConnectionSettings UserConnSetting
        {
            get
            {
                return userConnSetting;
            }
            set
            {
                userConnSetting = value;
            }
        }

        public rs232PropertiesControl()
        {
            InitializeComponent();
            translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += translate;
        }

        private void translate(object sender, EventArgs e)
        {
            lblPort.Text = TextConnectionSettingsControl.Port;
            var rm = TextConnectionSettingsControl.ResourceManager;
            rm.IgnoreCase = true;
        }

        private void rs232PropertiesControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Without settings there is nothing to list, so the user gets an error window
                // instead.
                if (userConnSetting != null)
                {
                    ddlPort.Items.AddRange(userConnSetting.GetComPorts());
                    ddlPort.SelectedItem = userConnSetting.GetProperty("Port");
                }
                else
                {
                    UTErrorWindow pop2 = new UTErrorWindow(TextConnectionSettingsControl.UserConnSettingsNotSetProperly, TextConnectionSettingsControl.Error);
                    pop2.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                UTErrorWindow pop = new UTErrorWindow(ex.Message, TextConnectionSettingsControl.Error);
                pop.ShowDialog();
            }

        }

        private void ddlPort_Validated(object sender, EventArgs e)
        {
            if (ddlPort.SelectedItem != null)
            {
                // Stored under LayerType.CommChannel, apart from the Modem and IPConnection values
                // that modemGeneralControl writes.
                userConnSetting.SetProperty("Port", ddlPort.SelectedItem.ToString(), LayerType.CommChannel);
            }
        }

        public void validateAllControls()
        {
            // Writes a selection that has not raised Validated yet because focus never left the
            // drop-down.
            if (ddlPort.Focused) { ddlPort_Validated(this, new EventArgs()); }
        }
    }
}
