using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Shared.Business.Connection;
using Fenrinor.Business.UserSession;
using Shared.Infra;
using Shared.MeterDatabase.Entities;

namespace Fenrinor.UI.UserControls
{
    public delegate void ShowErrorWindowKam1107EventHandler(string description, string caption);

    public delegate void MeterTypeGroupChangedEventHandler(Shared.MeterDatabase.Entities.MeterTypeGroup meterTypeGroup);

    /// <summary>
    /// Implementation of the Mideno specific connection settings control
    /// </summary>
    public class midenoPropertiesControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Event to be triggered if error window shall be shown
        /// </summary>
        public event ShowErrorWindowKam1107EventHandler ShowErrorWindow;

        /// <summary>
        /// Delegate for showing error window for Mideno 1107 protocol specific code
        /// </summary>
        /// <param name="description"></param>
        /// <param name="caption"></param>
        private void OnShowErrorWindow(string description, string caption)
        {
            if (ShowErrorWindow != null)
                ShowErrorWindow(description, caption);
        }

        /// <summary>
        /// Triggered if user has selected another meter type group
        /// </summary>
        public event MeterTypeGroupChangedEventHandler MeterTypeGroupChanged;

        /// <summary>
        /// Fake literal to store manually entered password for mode c.
        /// Mode c password is not needed during this operation, but it must be entered if meter is meant to be cut off due to
        /// customer may block the meter in communication test.
        /// Fake literal seems the only way to bring such an password to the meter - as not protocol password is - and also not be 
        /// in contradiciton with the current design architecture...
        /// </summary>
        private const string modeCPasswordLiteral = "ModeCPassword";

        /// <summary>
        /// Current user connection settings which must be provided at first by public UserConnSetting property.
        /// </summary>
        private UserConnectionSettings userConnSetting;

        /// <summary>
        /// Init needed as soon as this instance is created.
        /// Event handler must be registered and translation for password control must be made.
        /// </summary>
        /// <param name="userGroup"></param>
        public midenoPropertiesControl(User userGroup, string sessionLanguage)
        {
            // Set before InitializeComponent and kept true until SetMeterTypeGroup has restored
            // the saved group. Assigning the DataSource raises SelectedIndexChanged, and while
            // this flag is true only the default address is written, so the stored MeterTypeGroup
            // is not overwritten with the first list entry before it is read back.
            isInitializing = true;

            InitializeComponent();
            // Must run before translate, because SetUpPasswordControl reads m_PasswordNames and
            // sets the tags that Load later restores by.
            LoadPasswordNameTranslation(userGroup, sessionLanguage);

            this.sessionLanguage = sessionLanguage;

            //translate local labels
            translate(this, new EventArgs());

            LocalizationManager.Instance.LanguageChanged += new EventHandler(translate);


            //start focus on MeterAddress
            this.txtMeterAddress.Focus();
        }

        /// <summary>
        /// Sets meter type groups with translated descriptions as source for combo box.
        /// Additionaly fetches the last valid user setting. If not such a setting exist selects first list entry.
        /// </summary>
        /// <param name="meterTypeGroups"></param>
        public void SetMeterTypeGroup(List<Shared.MeterDatabase.Entities.MeterTypeGroup> meterTypeGroups)
        {
            // Errors here are swallowed. The flag is still cleared and the selection update still
            // runs afterwards.
            try
            {
                TranslateMeterTypeGroups(meterTypeGroups);

                // With a non-empty list, binding selects the first item, which stays selected when
                // no saved group matches.
                cmbMeterTypeGroups.DataSource = meterTypeGroups;
                cmbMeterTypeGroups.DisplayMember = "Translation";

                //fetch updated property setting
                string currentMeterTypeGroup = userConnSetting.GetProperty("MeterTypeGroup");
                bool groupFoundReselect = false;
                Shared.MeterDatabase.Entities.MeterTypeGroup refreshValidMeterTypeGroup = SelectValidMeterTypeGroup(meterTypeGroups, currentMeterTypeGroup, out groupFoundReselect);
                if (groupFoundReselect == true)
                {
                    cmbMeterTypeGroups.SelectedItem = refreshValidMeterTypeGroup;
                }
            }
            catch
            {
            }

            isInitializing = false;

            // Runs after the flag is cleared, so the restored or first-entry selection is written
            // as MeterTypeGroup and announced once, without clearing any entered passwords.
            UpdateMeterTypeGroupSelection(false);
        }

        /// <summary>
        /// The combo box shows each group's Translation through DisplayMember.
        /// </summary>
        private void TranslateMeterTypeGroups(List<Shared.MeterDatabase.Entities.MeterTypeGroup> meterTypeGroups)
        {
            // Translation already gives the active language's text; assigning it would write into
            // the group's database description.
        }

        /// <summary>
        /// Returns the item whose Description equals the stored value. The out flag is true only
        /// for a non-empty stored value that matched.
        /// </summary>
        private Shared.MeterDatabase.Entities.MeterTypeGroup SelectValidMeterTypeGroup(List<Shared.MeterDatabase.Entities.MeterTypeGroup> meterTypeGroups, string currentMeterTypeGroup, out bool selectionSuccessfull)
        {
            selectionSuccessfull = false;
            Shared.MeterDatabase.Entities.MeterTypeGroup selectedMeterTypeGroup = null;
            foreach (Shared.MeterDatabase.Entities.MeterTypeGroup item in meterTypeGroups)
            {
                // Matches on Description rather than Translation, so the stored group still
                // matches after a language change.
                if (item.Description == currentMeterTypeGroup)
                {
                    //item found
                    selectionSuccessfull = true;
                    selectedMeterTypeGroup = item;
                    break;
                }
            }

            // An empty or missing stored value counts as not found even if it matched an item, and
            // the combo box keeps the entry the binding selected.
            selectionSuccessfull = selectionSuccessfull && !String.IsNullOrEmpty(currentMeterTypeGroup);

            return selectedMeterTypeGroup;
        }


        /// <summary>
        /// Load translation for the Mode C password box.
        /// If no such exists, panel will be renamed to a default description.
        /// Other password translations will be loaded into member variable.
        /// </summary>
        /// <param name="userGroup"></param>
        /// <param name="sessionLanguage"></param>
        private void LoadPasswordNameTranslation(User userGroup, string sessionLanguage)
        {
            m_PasswordNames = MeterObjectValueFactory.Instance.GetPasswordNameDescriptions(userGroup, sessionLanguage);

            // remove the mode c password translation from the list of passwords and store it separately
            if (m_PasswordNames.ContainsKey(modeCPasswordLiteral))
            {
                // If the key is missing, the label keeps its earlier text. At first this is the
                // literal itself, and after a refresh it is the previous translation.
                modeCPasswordNameTranslation = m_PasswordNames[modeCPasswordLiteral];
                m_PasswordNames.Remove(modeCPasswordLiteral);
            }
        }
        /// <summary>
        /// Needs to be invoked after "Refresh Local Databases" was processed.
        /// Refresh the translation of protocol password panels.
        /// </summary>
        public void refreshMidenoControl(User userGroup, string sessionLanguage)
        {
            LoadPasswordNameTranslation(userGroup, sessionLanguage);

            //update labels
            translate(this, new EventArgs());
        }

        /// <summary>
        /// Triggers all relewant controls update method to ensure controls changes are beeing saved into user connection settings
        /// before meter connection is beeing established.
        /// </summary>
        public void validateAllControls()
        {
            // Only the focused box is validated here. The others already raised Validated when
            // focus left them, but the focused one has not yet.
            if (txtMeterAddress.Focused)
                txtMeterAddress_Validated(this, new EventArgs());
            if (txtModeCPassword.Focused)
                txtModeCPassword_Validated(this, new EventArgs());
            if (txtPWD2.Focused)
                txtPWD_Validated(this.txtPWD2, new EventArgs());
            if (txtPWD3.Focused)
                txtPWD_Validated(this.txtPWD3, new EventArgs());
            if (txtPWD4.Focused)
                txtPWD_Validated(this.txtPWD4, new EventArgs());
            if (txtPWD5.Focused)
                txtPWD_Validated(this.txtPWD5, new EventArgs());
        }

        /// <summary>
        /// Little hack to force control to update password panels.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void translate(object source, EventArgs e)
        {
            // Also re-runs the password box setup, so a changed password list or a language change
            // updates visibility, tags and labels.
            this.lblMeterAddress.Text = TextConnectionSettingsControl.MeterAddress;
            this.lblMeterTypeGroup.Text = TextConnectionSettingsControl.MeterTypeGroup;
            this.lblModeCPassword.Text = modeCPasswordNameTranslation;

            SetUpPasswordControl(0, this.lblPWD2, this.txtPWD2);
            SetUpPasswordControl(1, this.lblPWD3, this.txtPWD3);
            SetUpPasswordControl(2, this.lblPWD4, this.txtPWD4);
            SetUpPasswordControl(3, this.lblPWD5, this.txtPWD5);
        }

        /// <summary>
        /// Set up visibility and tag for a password helper control for passwords only controls from password index 0 - 4 
        /// valid when creating the panel.
        /// </summary>
        /// <param name="passwordIndex"></param>
        /// <param name="lblControl"></param>
        /// <param name="txtControl"></param>
        private void SetUpPasswordControl(int passwordIndex, Label lblControl, TextBox txtControl)
        {
            // A box is shown only if a name exists at its index. For example, with two names PWD2
            // and PWD3 are shown and PWD4 and PWD5 are hidden.
            if (m_PasswordNames.Values.Count >= passwordIndex + 1)
            {
                lblControl.Text = m_PasswordNames.Values[passwordIndex];
                lblControl.Visible = true;
                txtControl.Visible = true;
                // The tag holds the password key, which validation and restore use to find the
                // session password for this box.
                txtControl.Tag = m_PasswordNames.Keys[passwordIndex];
            }
            else
            {
                lblControl.Visible = false;
                txtControl.Visible = false;
                txtControl.Text = String.Empty;
                // A null tag makes txtPWD_Validated and RestoreUserDefinedSessionPassword skip
                // this box.
                txtControl.Tag = null;
            }
        }


        /// <summary>
        /// Event handling for load of kamstup connection settings control.
        /// Trigger hard coded restore of values from user setting file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void midenoPropertiesControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Needs UserConnSetting to be assigned before the control loads. Without it an
                // error is shown, but the passwords are still restored.
                if (this.userConnSetting != null)
                {
                    // Same key that txtMeterAddress_Validated writes.
                    this.txtMeterAddress.Text = UserConnSetting.GetProperty("DeviceAddress");
                }
                else
                {
                    OnShowErrorWindow(TextConnectionSettingsControl.UserConnSettingsNotSetProperly, TextConnectionSettingsControl.Error);
                }


                Dictionary<string, string> customPasswords = MeterObjectValueFactory.Instance.CustomPasswords;
                RestoreUserDefinedSessionPassword(this.txtPWD2, customPasswords);
                RestoreUserDefinedSessionPassword(this.txtPWD3, customPasswords);
                RestoreUserDefinedSessionPassword(this.txtPWD4, customPasswords);
                RestoreUserDefinedSessionPassword(this.txtPWD5, customPasswords);

                string modeCPW = string.Empty;
				// The mode C password is kept in the same custom password map under the literal
				// key, not in the connection settings.
				if (customPasswords.TryGetValue(modeCPasswordLiteral, out modeCPW))
				{
                    this.txtModeCPassword.Text = modeCPW;
				}
            }
            catch (Exception ex)
            {
                OnShowErrorWindow(ex.Message, TextConnectionSettingsControl.Error);
            }           
        }


        /// <summary>
        /// Encapsulated method to restore data from a dictonary into a visible user control.
        /// if tag of certain control is a string and dictionary contains key in index of tag, text of control will be updated.
        /// </summary>
        /// <param name="txtControl"></param>
        /// <param name="customPasswords"></param>
        private void RestoreUserDefinedSessionPassword(TextBox txtControl, Dictionary<string, string> customPasswords)
        {
            // Hidden boxes have a null tag and are not filled.
            if (txtControl.Tag is string)
            {
                string tagString = txtControl.Tag as string;
                string tempCustPassword = string.Empty;
                if (customPasswords.TryGetValue(tagString, out tempCustPassword))
                {
                    txtControl.Text = tempCustPassword;
                }
            }
        }


        /// <summary>
        /// Handles validate event from meter address control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMeterAddress_Validated(object sender, EventArgs e)
        {
            this.userConnSetting.SetProperty("DeviceAddress", this.txtMeterAddress.Text, (UTEnums.LayerType)UTEnums.LayerType.UI);
        }

        /// <summary>
        /// Handle validate password event from password controls.
        /// if tag contains text and is not empty, content of control may be stored in dictionary of session passwords.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPWD_Validated(object sender, EventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txtControl = sender as TextBox;
                string tagString = string.Empty;
                if (txtControl.Tag is string)
                {
                    tagString = txtControl.Tag as string;
                }

                // An empty password is still stored when the box has a key. Only the mode C box
                // removes its entry when empty.
                if (!string.IsNullOrEmpty(tagString))
                {
                    MeterObjectValueFactory.Instance.AddCustomPassword(tagString, txtControl.Text);
                }
            }
        }

        /// <summary>
        /// Take a mideno connection settings and try to clear all visible password text.
        /// force true does assume that controls are visible but their text is empty.
        /// force false does run an additional check on text and tag.
        /// </summary>
        /// <param name="mideno"></param>
        /// <param name="force"></param>
        public void CleanUpCustomPasswords(midenoPropertiesControl mideno, bool force)
        {
            CleanUpCustomPassword(this.txtPWD2, force);
            CleanUpCustomPassword(this.txtPWD3, force);
            CleanUpCustomPassword(this.txtPWD4, force);
            CleanUpCustomPassword(this.txtPWD5, force);
        }

        /// <summary>
        /// Take a control and try to clear the text of windows control and remove its password from session map with its tag.
        /// force true does assume that controls are visible but their text is empty.
        /// force false does run an additional check on text and tag.
        /// </summary>
        /// <param name="txtControl"></param>
        /// <param name="force"></param>
        private static void CleanUpCustomPassword(TextBox txtControl, bool force)
        {
            // Without force, only hidden or empty boxes are cleared, so a visible box with text
            // keeps its password.
            if(force || (txtControl.Visible == false) || String.IsNullOrEmpty(txtControl.Text))
            {
                // Removes the entry by tag before the text is cleared.
                MeterObjectValueFactory.Instance.RemoveCustomPassword(txtControl.Tag as string);

                txtControl.Text = string.Empty;
            }
        }

        /// <summary>
        /// Handle validate password event for mode c specific password control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtModeCPassword_Validated(object sender, EventArgs e)
        {
            // An empty mode C box removes its entry instead of storing an empty string.
            if (this.txtModeCPassword.Text == "")
			{
                // mode c password is empty so remove it from the custom password list
                MeterObjectValueFactory.Instance.RemoveCustomPassword(modeCPasswordLiteral);
			}
			else
			{
                // password is passed in clear in the business logic, delayed conversion according to each protocol
                MeterObjectValueFactory.Instance.AddCustomPassword(modeCPasswordLiteral, this.txtModeCPassword.Text);
			}
        }


        /// <summary>
        /// handle selected index changed event of meter type group combo box.
        /// does call method to update meter type group selection and to clean up passwords but no Device Address.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbMeterTypeGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A group chosen by the user drops the protocol passwords entered for the previous
            // group. The mode C password is kept.
            UpdateMeterTypeGroupSelection(true);
        }

        /// <summary>
        /// deals with every type of handling selected index changed event.
        /// writes new selected value of combo box into user connection settings and triggers clean up user entered passwords 
        /// if forced. additionaly sends event to inform other layers like UI and Business.
        /// </summary>
        /// <param name="cleanUpPasswords"></param>
        private void UpdateMeterTypeGroupSelection(bool cleanUpPasswords)
        {
            Shared.MeterDatabase.Entities.MeterTypeGroup meterTypeGroup = cmbMeterTypeGroups.SelectedItem as Shared.MeterDatabase.Entities.MeterTypeGroup;
            // Throws if nothing is selected, so the combo box must have a selection when this
            // runs.
            userConnSetting.SetProperty("DeviceAddressMeterTypeGroup", meterTypeGroup.mtgDefaultAddress, (UTEnums.LayerType)UTEnums.LayerType.UI);                

            // During initialization the handler only writes the default address. The group, the
            // password clean-up and the MeterTypeGroupChanged event wait for the final call in
            // SetMeterTypeGroup.
            if (!isInitializing)
            {
                userConnSetting.SetProperty("MeterTypeGroup", meterTypeGroup.Description, (UTEnums.LayerType)UTEnums.LayerType.UI);

                if (cleanUpPasswords)
                {
                    // Force clears all four boxes and their session entries, whatever they
                    // contain.
                    CleanUpCustomPasswords(this, true);
                }

                // Raised after the settings are written, so handlers read the new group.
                if (MeterTypeGroupChanged != null)
                {
                    MeterTypeGroupChanged(meterTypeGroup);
                }
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LocalizationManager.Instance.LanguageChanged -= new EventHandler(translate);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMeterTypeGroup = new System.Windows.Forms.Label();
            this.lblMeterAddress = new System.Windows.Forms.Label();
            this.txtMeterAddress = new System.Windows.Forms.TextBox();
            this.txtPWD3 = new System.Windows.Forms.TextBox();
            this.txtPWD2 = new System.Windows.Forms.TextBox();
            this.lblPWD3 = new System.Windows.Forms.Label();
            this.lblPWD2 = new System.Windows.Forms.Label();
            this.txtModeCPassword = new System.Windows.Forms.TextBox();
            this.lblModeCPassword = new System.Windows.Forms.Label();
            this.txtPWD4 = new System.Windows.Forms.TextBox();
            this.lblPWD4 = new System.Windows.Forms.Label();
            this.txtPWD5 = new System.Windows.Forms.TextBox();
            this.lblPWD5 = new System.Windows.Forms.Label();
            this.cmbMeterTypeGroups = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblMeterTypeGroup
            // 
            this.lblMeterTypeGroup.AutoSize = true;
            this.lblMeterTypeGroup.Location = new System.Drawing.Point(0, 10);
            this.lblMeterTypeGroup.Name = "lblMeterTypeGroup";
            this.lblMeterTypeGroup.Size = new System.Drawing.Size(93, 13);
            this.lblMeterTypeGroup.TabIndex = 1;
            this.lblMeterTypeGroup.Text = "Meter Type Group";
            // 
            // lblMeterAddress
            // 
            this.lblMeterAddress.AutoSize = true;
            this.lblMeterAddress.Location = new System.Drawing.Point(0, 36);
            this.lblMeterAddress.Name = "lblMeterAddress";
            this.lblMeterAddress.Size = new System.Drawing.Size(75, 13);
            this.lblMeterAddress.TabIndex = 2;
            this.lblMeterAddress.Text = "Meter Address";
            // 
            // txtMeterAddress
            // 
            this.txtMeterAddress.Location = new System.Drawing.Point(117, 33);
            this.txtMeterAddress.Name = "txtMeterAddress";
            this.txtMeterAddress.Size = new System.Drawing.Size(127, 20);
            this.txtMeterAddress.TabIndex = 4;
            this.txtMeterAddress.Validated += new System.EventHandler(this.txtMeterAddress_Validated);
            // 
            // txtPWD3
            // 
            this.txtPWD3.Location = new System.Drawing.Point(117, 111);
            this.txtPWD3.Name = "txtPWD3";
            this.txtPWD3.Size = new System.Drawing.Size(127, 20);
            this.txtPWD3.TabIndex = 9;
            this.txtPWD3.UseSystemPasswordChar = true;
            this.txtPWD3.Validated += new System.EventHandler(this.txtPWD_Validated);
            // 
            // txtPWD2
            // 
            this.txtPWD2.Location = new System.Drawing.Point(117, 85);
            this.txtPWD2.Name = "txtPWD2";
            this.txtPWD2.Size = new System.Drawing.Size(127, 20);
            this.txtPWD2.TabIndex = 8;
            this.txtPWD2.UseSystemPasswordChar = true;
            this.txtPWD2.Validated += new System.EventHandler(this.txtPWD_Validated);
            // 
            // lblPWD3
            // 
            this.lblPWD3.AutoSize = true;
            this.lblPWD3.Location = new System.Drawing.Point(0, 114);
            this.lblPWD3.Name = "lblPWD3";
            this.lblPWD3.Size = new System.Drawing.Size(39, 13);
            this.lblPWD3.TabIndex = 6;
            this.lblPWD3.Text = "PWD3";
            // 
            // lblPWD2
            // 
            this.lblPWD2.AutoSize = true;
            this.lblPWD2.Location = new System.Drawing.Point(0, 88);
            this.lblPWD2.Name = "lblPWD2";
            this.lblPWD2.Size = new System.Drawing.Size(39, 13);
            this.lblPWD2.TabIndex = 5;
            this.lblPWD2.Text = "PWD2";
            // 
            // txtModeCPassword
            // 
            this.txtModeCPassword.Location = new System.Drawing.Point(117, 59);
            this.txtModeCPassword.Name = "txtModeCPassword";
            this.txtModeCPassword.Size = new System.Drawing.Size(127, 20);
            this.txtModeCPassword.TabIndex = 7;
            this.txtModeCPassword.UseSystemPasswordChar = true;
            this.txtModeCPassword.Validated += new System.EventHandler(this.txtModeCPassword_Validated);
            // 
            // lblModeCPassword
            // 
            this.lblModeCPassword.AutoSize = true;
            this.lblModeCPassword.Location = new System.Drawing.Point(0, 62);
            this.lblModeCPassword.Name = "lblModeCPassword";
            this.lblModeCPassword.Size = new System.Drawing.Size(87, 13);
            this.lblModeCPassword.TabIndex = 100;
            this.lblModeCPassword.Text = "ModeCPassword";
            // 
            // txtPWD4
            // 
            this.txtPWD4.Location = new System.Drawing.Point(117, 137);
            this.txtPWD4.Name = "txtPWD4";
            this.txtPWD4.Size = new System.Drawing.Size(127, 20);
            this.txtPWD4.TabIndex = 102;
            this.txtPWD4.UseSystemPasswordChar = true;
            this.txtPWD4.Validated += new System.EventHandler(this.txtPWD_Validated);
            // 
            // lblPWD4
            // 
            this.lblPWD4.AutoSize = true;
            this.lblPWD4.Location = new System.Drawing.Point(0, 140);
            this.lblPWD4.Name = "lblPWD4";
            this.lblPWD4.Size = new System.Drawing.Size(39, 13);
            this.lblPWD4.TabIndex = 101;
            this.lblPWD4.Text = "PWD4";
            // 
            // txtPWD5
            // 
            this.txtPWD5.Location = new System.Drawing.Point(117, 163);
            this.txtPWD5.Name = "txtPWD5";
            this.txtPWD5.Size = new System.Drawing.Size(127, 20);
            this.txtPWD5.TabIndex = 104;
            this.txtPWD5.UseSystemPasswordChar = true;
            this.txtPWD5.Validated += new System.EventHandler(this.txtPWD_Validated);
            // 
            // lblPWD5
            // 
            this.lblPWD5.AutoSize = true;
            this.lblPWD5.Location = new System.Drawing.Point(0, 166);
            this.lblPWD5.Name = "lblPWD5";
            this.lblPWD5.Size = new System.Drawing.Size(39, 13);
            this.lblPWD5.TabIndex = 103;
            this.lblPWD5.Text = "PWD5";
            // 
            // cmbMeterTypeGroups
            // 
            this.cmbMeterTypeGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeterTypeGroups.FormattingEnabled = true;
            this.cmbMeterTypeGroups.Location = new System.Drawing.Point(117, 6);
            this.cmbMeterTypeGroups.Name = "cmbMeterTypeGroups";
            this.cmbMeterTypeGroups.Size = new System.Drawing.Size(127, 21);
            this.cmbMeterTypeGroups.TabIndex = 105;
            this.cmbMeterTypeGroups.SelectedIndexChanged += new System.EventHandler(this.cmbMeterTypeGroups_SelectedIndexChanged);
            // 
            // midenoPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbMeterTypeGroups);
            this.Controls.Add(this.txtPWD5);
            this.Controls.Add(this.lblPWD5);
            this.Controls.Add(this.txtPWD4);
            this.Controls.Add(this.lblPWD4);
            this.Controls.Add(this.txtModeCPassword);
            this.Controls.Add(this.lblModeCPassword);
            this.Controls.Add(this.txtPWD3);
            this.Controls.Add(this.txtPWD2);
            this.Controls.Add(this.lblPWD3);
            this.Controls.Add(this.lblPWD2);
            this.Controls.Add(this.txtMeterAddress);
            this.Controls.Add(this.lblMeterAddress);
            this.Controls.Add(this.lblMeterTypeGroup);
            this.Name = "midenoPropertiesControl";
            this.Size = new System.Drawing.Size(249, 186);
            this.Load += new System.EventHandler(this.midenoPropertiesControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblMeterTypeGroup;
        private Label lblMeterAddress;

        private TextBox txtMeterAddress;

        private TextBox txtPWD3;
        private TextBox txtPWD2;
        private Label lblPWD3;
        private Label lblPWD2;
        private TextBox txtModeCPassword;
        private Label lblModeCPassword;

        private TextBox txtPWD4;
        private Label lblPWD4;
        private TextBox txtPWD5;
        private Label lblPWD5;

        private ComboBox cmbMeterTypeGroups;
        /// <summary>
        /// Sorted by key, so passwords take the PWD2 to PWD5 boxes in key order, not in the order
        /// the factory returned them.
        /// </summary>
        private SortedList<string, string> m_PasswordNames;

        /// <summary>
        /// Label text used when no mode C translation is loaded.
        /// </summary>
        private string modeCPasswordNameTranslation = modeCPasswordLiteral;
        private string sessionLanguage;

        /// <summary>
        /// Init value is true and change to false will be made at last step of init protocol.
        /// Advantage is, that no triggers or unnecessary property updates will be made while 
        /// component is initializing.
        /// </summary>
        bool isInitializing;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Must be set before SetMeterTypeGroup and before Load.
        /// </summary>
        public UserConnectionSettings UserConnSetting { get => userConnSetting; set => userConnSetting = value; }
    }
}
