/*
 * Lets the user pick one of the available connection stacks, lists that stack's layers with the
 * highest clIndex first, and shows a properties control for the selected layer in the panel. Stack
 * and layer choices go straight into the form's Settings object, and every layer control is handed
 * that same object. Each change of stack or layer, and each OK, first runs the validation of the
 * control currently shown. On OK, any exception from validation or saving is shown in an error
 * window and keeps the dialog open.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Fenrinor.UI.UserControls;
using Shared.Infra;
using Shared.MeterDatabase.Entities;
using static Shared.Infra.UTEnums;

namespace Fenrinor.UI
{
    /// <summary>
    /// Picks a connection stack of the database and edits each layer's properties in its control; the settings
    /// are saved for the user and used at the next connect.
    /// </summary>
    public class ConnectionSettingsForm : Form
    {
        private readonly UserLogin userLogin;
        private readonly ComboBox cbStack = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "csName" };
        private readonly ListBox lbLayers = new ListBox { Dock = DockStyle.Left, Width = 120, DisplayMember = "clType" };
        private readonly Panel layerPanel = new Panel { Dock = DockStyle.Fill };

        /// <summary>
        /// Created with the form and given to every layer control, so all of them edit one settings
        /// object.
        /// </summary>
        public UserConnectionSettings Settings { get; } = new UserConnectionSettings();
        /// <summary>
        /// The control now in layerPanel, or null when the selected layer's type has no case in
        /// SelectLayer.
        /// </summary>
        public Control LayerControl { get; private set; }

        public ConnectionSettingsForm(UserLogin userLogin)
        {
            this.userLogin = userLogin;
            Text = TextMainForm.ResourceManager.GetString("ConnectionSettings");
            Width = 560;
            Height = 420;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            // DialogResult is set only when Apply returns true, so a failed validation or save
            // leaves the dialog open for correction.
            ok.Click += (s, e) => { if (Apply()) DialogResult = DialogResult.OK; };
            // layerPanel is added first, so it is docked last and its Fill takes the space the
            // list, combo and button leave.
            Controls.AddRange(new Control[] { layerPanel, lbLayers, cbStack, ok });
            AcceptButton = ok;

            cbStack.Items.AddRange(Settings.AvailableConnectionStacks.ToArray());
            // Both handlers are attached before the initial selection below, so that selection
            // already runs SelectStack and, through it, SelectLayer.
            cbStack.SelectedIndexChanged += (s, e) => SelectStack((ConnectionStack)cbStack.SelectedItem);
            lbLayers.SelectedIndexChanged += (s, e) => SelectLayer((ConnectionLayer)lbLayers.SelectedItem);
            // Falls back to the first available stack when the settings hold no selected stack.
            cbStack.SelectedItem = Settings.SelectedStack ?? Settings.AvailableConnectionStacks.FirstOrDefault();
        }

        public void SelectStack(ConnectionStack stack)
        {
            // Validates the control of the layer still shown before the stack and its layer list
            // are replaced.
            ValidateLayerControl();
            Settings.SelectedStack = stack;
            lbLayers.Items.Clear();
            // Highest clIndex comes first; setting index 0 raises SelectedIndexChanged and so
            // calls SelectLayer for that layer, while a stack with no layers gets no selection.
            lbLayers.Items.AddRange(stack.ConnectionLayer.OrderByDescending(l => l.clIndex).ToArray());
            if (lbLayers.Items.Count > 0) lbLayers.SelectedIndex = 0;
        }

        /// <summary>Shows the control of the layer; layers without settings of their own show none.</summary>
        public void SelectLayer(ConnectionLayer layer)
        {
            ValidateLayerControl();
            // Disposing the old control also removes it from layerPanel; resetting to null means a
            // layer type without a case below shows no control.
            LayerControl?.Dispose();
            LayerControl = null;
            // Set before the new control is built, so the control receives settings that already
            // hold this layer.
            Settings.SelectedLayer = layer;
            // clType is stored as text and converted to LayerType only for this switch.
            switch ((LayerType)StringToEnum(typeof(LayerType), layer.clType))
            {
                case LayerType.File:
                    LayerControl = new filePropertiesControl { UserConnSetting = Settings };
                    break;
                case LayerType.Rs232:
                    LayerControl = new rs232PropertiesControl { UserConnSetting = Settings };
                    break;
                case LayerType.Modem:
                    // One modem control serves both modem layer types; its flag is true only for
                    // IpModem.
                    LayerControl = new modemPropertiesControl(Settings, false);
                    break;
                case LayerType.IpModem:
                    LayerControl = new modemPropertiesControl(Settings, true);
                    break;
                case LayerType.GSM5i1107:
                    var mideno = new midenoPropertiesControl(userLogin.User, userLogin.Language) { UserConnSetting = Settings };
                    // The control's error messages appear as dialogs owned by this form.
                    mideno.ShowErrorWindow += (text, caption) => new UTErrorWindow(text, caption).ShowDialog(this);
                    // Hands over the meter type groups assigned to the logged-in user.
                    mideno.SetMeterTypeGroup(userLogin.User.UserXMeterTypeGroup.Select(g => g.mtg).ToList());
                    LayerControl = mideno;
                    break;
            }
            if (LayerControl != null)
            {
                LayerControl.Dock = DockStyle.Fill;
                layerPanel.Controls.Add(LayerControl);
            }
        }

        private void ValidateLayerControl()
        {
            // A null LayerControl matches no case, so nothing is validated when no control is
            // shown.
            switch (LayerControl)
            {
                case filePropertiesControl file: file.ValidateAllControls(); break;
                case rs232PropertiesControl rs232: rs232.validateAllControls(); break;
                case modemPropertiesControl modem: modem.validateAllControls(); break;
                case midenoPropertiesControl mideno: mideno.validateAllControls(); break;
            }
        }

        /// <summary>Validates the shown layer's control and saves the user's settings.</summary>
        public bool Apply()
        {
            try
            {
                // An exception from validation skips the save; any exception from either step is
                // shown below and yields false.
                ValidateLayerControl();
                Settings.SaveSettings();
                return true;
            }
            catch (Exception ex)
            {
                new UTErrorWindow(ex.Message).ShowDialog(this);
                return false;
            }
        }
    }
}
