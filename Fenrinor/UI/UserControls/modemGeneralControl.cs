/*
 * Edits the modem or IP-modem settings held in a UserConnectionSettings: address or phone number,
 * parity, data bits and stop bits. Values are read from the settings when the control is built.
 * Each one is written back as its field raises Validated, and validateAllControls writes the field
 * that still has focus. isIpModemConnection picks the address label, the address key and the
 * LayerType that every write is filed under. Parity and stop-bit entries show a language-dependent
 * Translation, while their Text is what gets stored.
 */
using System;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Shared.Infra;
using static Shared.Infra.UTEnums;

namespace Fenrinor.UI.UserControls
{
    public partial class modemGeneralControl : UserControl
    {
        private readonly UserConnectionSettings userConnSetting;
        private readonly bool isIpModemConnection;

        /// <summary>
        /// Every SetProperty call below passes this, so IP connections and modems keep separate
        /// values.
        /// </summary>
        private LayerType LayerType => isIpModemConnection ? LayerType.IPConnection : LayerType.Modem;

        public modemGeneralControl(UserConnectionSettings userSettings, bool isIpModemConnection)
        {
            InitializeComponent();
            userConnSetting = userSettings;
            this.isIpModemConnection = isIpModemConnection;
            // After this, Translate and the Validated handlers treat these entries as
            // TranslatedItem. The data-bit entries stay plain strings such as "7" and "8".
            TranslatedItem.ReplaceComboBoxItems(ddlParity);
            TranslatedItem.ReplaceComboBoxItems(ddlStopBits);
            Translate(this, EventArgs.Empty); //Translate after setting items (to also set translated items)
            LocalizationManager.Instance.LanguageChanged += Translate;
            // Loads saved values now so they show at construction. The designer also attaches this
            // method to Load, where it runs again.
            modemGeneralControl_Load(null, new EventArgs());
        }

        private void Translate(object sender, EventArgs e)
        {
            lblPhoneNumber.Text = isIpModemConnection ? TextConnectionSettingsControl.IpAddress : TextConnectionSettingsControl.PhoneNumber;
            lblParity.Text = TextConnectionSettingsControl.Parity;
            lblDataBits.Text = TextConnectionSettingsControl.DataBits;
            lblStopBits.Text = TextConnectionSettingsControl.StopBits;
            var rm = TextConnectionSettingsControl.ResourceManager;
            // Lets resource keys match regardless of case.
            rm.IgnoreCase = true;
            foreach (var item in ddlParity.Items)
            {
                if (item is TranslatedItem translatedItem)
                {
                    // An item with Text "Odd" looks up "ParityOptionOdd"; when no such resource
                    // exists, the raw Text is shown.
                    translatedItem.Translation = rm.GetString("ParityOption" + translatedItem.Text) ?? translatedItem.Text;
                }
            }

            foreach (var item in ddlStopBits.Items)
            {
                if (item is TranslatedItem translatedItem)
                {
                    translatedItem.Translation = rm.GetString("StopBitsOption" + translatedItem.Text) ?? translatedItem.Text;
                }
            }
        }

        private void modemGeneralControl_Load(object sender, EventArgs e)
        {
            try
            {
                if (userConnSetting != null)
                {
                    txtPhoneNumber.Text = isIpModemConnection ? userConnSetting.GetProperty("IPAddress") : userConnSetting.GetProperty("PhoneNumber");
                    // A new TranslatedItem is assigned, so the selection depends on it comparing
                    // equal to an existing entry.
                    ddlParity.SelectedItem = new TranslatedItem(userConnSetting.GetProperty("Parity"));
                    ddlDataBits.SelectedItem = userConnSetting.GetProperty("DataBits");
                    ddlStopBits.SelectedItem = new TranslatedItem(userConnSetting.GetProperty("StopBits"));
                }
            }
            catch (Exception ex)
            {
                // An exception from reading the settings is shown in an error window, and the
                // fields not yet filled stay as they were.
                UTErrorWindow pop = new UTErrorWindow(ex.Message, TextConnectionSettingsControl.Error);
                pop.ShowDialog();
            }


        }

        private void txtPhoneNumber_Validated(object sender, EventArgs e)
        {
            userConnSetting.SetProperty(isIpModemConnection ? "IPAddress" : "PhoneNumber", txtPhoneNumber.Text, LayerType);
        }

        private void ddlParity_Validated(object sender, EventArgs e)
        {
            if (ddlParity.SelectedItem != null)
            {
                var value = ddlParity.SelectedItem as TranslatedItem;
                // Text is stored rather than Translation, so the saved value does not depend on
                // the UI language.
                userConnSetting.SetProperty("Parity", value != null ? value.Text : ddlParity.SelectedItem.ToString(), LayerType);
            }
        }

        private void ddlStopBits_Validated(object sender, EventArgs e)
        {
            if (ddlStopBits.SelectedItem != null)
            {
                var value = ddlStopBits.SelectedItem as TranslatedItem;
                userConnSetting.SetProperty("StopBits", value != null ? value.Text : ddlStopBits.SelectedItem.ToString(), LayerType);
            }
        }

        private void ddlDataBits_Validated(object sender, EventArgs e)
        {
            if (ddlDataBits.SelectedItem != null)
            {
                var value = ddlDataBits.SelectedItem as TranslatedItem;
                userConnSetting.SetProperty("DataBits", value != null ? value.Text : ddlDataBits.SelectedItem.ToString(), LayerType);
            }
        }

        public void validateAllControls()
        {
            // A focused control has not raised Validated yet, so without this call its edit would
            // not reach the settings. The other fields wrote their values when focus left them.
            if (txtPhoneNumber.Focused)
            {
                txtPhoneNumber_Validated(this, new EventArgs());
            }
            if (ddlParity.Focused)
            {
                ddlParity_Validated(this, new EventArgs());
            }
            if (ddlStopBits.Focused)
            {
                ddlStopBits_Validated(this, new EventArgs());
            }
            if (ddlDataBits.Focused)
            {
                ddlDataBits_Validated(this, new EventArgs());
            }
        }
    }
}
