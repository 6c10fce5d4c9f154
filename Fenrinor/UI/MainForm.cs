/*
 * Runs the application's main window, from connecting to a meter through to logging out. Connect
 * builds a MeterSession whose events, raised on other threads, are moved onto the window's thread
 * by Post. A connection leads to meter discovery, a meter type choice and a function tree build.
 * When the tree arrives, TreeBuilt creates the DataControlFactory that the tree's click events use
 * to make the data panels. Session files are saved and imported through Reporter, and reports are
 * made from a saved session by RepGenerator. The closed flag, set under a lock on closing, stops
 * any posting after the window has closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fenrinor.Business.MeterSession;
using Fenrinor.Business.Reports;
using Fenrinor.Business.UserSession;
using Fenrinor.UI.DataControls;
using Fenrinor.UI.UserControls;
using Shared.Business.Connection;
using Shared.Connection;
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Collections;
using Shared.MeterDatabase.Entities;

namespace Fenrinor.UI
{
    /// <summary>
    /// The main window: joins the user's login, the connection settings, the meter session, the function tree,
    /// the data panels, the session files and the reports.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Holds the single File menu built in the constructor; the whole menu is disabled while
        /// billing data is read.
        /// </summary>
        private readonly MenuStrip menu = new MenuStrip();
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        private readonly Panel dataPanel = new Panel { Dock = DockStyle.Fill };
        /// <summary>
        /// Assigned in the constructor; Connect and Disconnect are toggled by ShowConnected, and
        /// Reports and Language are filled from data files.
        /// </summary>
        private readonly ToolStripMenuItem menuConnect, menuDisconnect, menuReports, menuLanguage;
        /// <summary>
        /// At most one overlay at a time; ShowOverlay disposes any previous one before showing the
        /// next.
        /// </summary>
        private Control overlay;
        /// <summary>
        /// Read and written only under the lock on closing, so Post and OnFormClosed cannot
        /// interleave.
        /// </summary>
        private bool closed;
        private readonly object closing = new object();

        /// <summary>The wait message, meter type chooser or tree message shown over the panels, if any.</summary>
        public Control Overlay => overlay;

        public UserLogin UserLogin { get; }
        public MeterSession Session { get; private set; }
        /// <summary>
        /// Disabled until a tree has been built, so its click handlers never reach a null Factory.
        /// </summary>
        public FunctionGroupControl FunctionGroup { get; } = new FunctionGroupControl { Dock = DockStyle.Left, Width = 230 };
        /// <summary>
        /// Null until TreeBuilt and again from each Connect, so the parameter editor cannot open
        /// without a tree.
        /// </summary>
        public DataControlFactory Factory { get; private set; }
        /// <summary>
        /// Disposed on each replacement and on Connect, so only one panel at a time sits in
        /// dataPanel.
        /// </summary>
        public Control CurrentDataControl { get; private set; }

        /// <summary>True when the window closed because the user logged out.</summary>
        public bool LoggedOut { get; private set; }

        /// <summary>Shows a message to the user; tests read it instead.</summary>
        public Action<string, string> ShowMessage = (text, caption) => new UTErrorWindow(text, caption).ShowDialog();

        /// <summary>Asks the user for the path of a file to save (true) or open (false); tests answer it instead.</summary>
        public Func<bool, string, string> AskFile = (save, filter) =>
        {
            // The dialog is disposed after use, and a cancel gives null, which every caller checks
            // before going on.
            using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.Filter = filter;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        };

        /// <summary>
        /// The window's size and state come from the saved user settings.
        /// </summary>
        public MainForm(UserLogin userLogin)
        {
            UserLogin = userLogin;
            Text = "Fenrinor";
            Width = GlobalSettings.UTUserSettings.MainFormWidth;
            Height = GlobalSettings.UTUserSettings.MainFormHeight;
            WindowState = GlobalSettings.UTUserSettings.MainFormWindowState;

            // Captions come from TextMainForm, falling back to the key itself when no text is
            // found.
            var file = new ToolStripMenuItem(Caption("MenuFile"));
            file.DropDownItems.Add(Caption("MenuConnectionSettings"), null, (s, e) => EditConnectionSettings());
            // The cast keeps a reference to each item, so ShowConnected can enable one and disable
            // the other.
            menuConnect = (ToolStripMenuItem)file.DropDownItems.Add(Caption("MenuConnect"), null, (s, e) => Connect());
            // Does nothing when no session has been made yet.
            menuDisconnect = (ToolStripMenuItem)file.DropDownItems.Add(Caption("MenuDisconnect"), null, (s, e) => Session?.Disconnect());
            file.DropDownItems.Add(Caption("MenuSaveSession"), null, (s, e) => { var path = AskFile(true, "*.xml|*.xml"); if (path != null) SaveSession(path); });
            file.DropDownItems.Add(Caption("MenuImportSession"), null, (s, e) => { var path = AskFile(false, "*.xml|*.xml"); if (path != null) ImportSession(path); });
            file.DropDownItems.Add(Caption("MenuSelectParameters"), null, (s, e) => SelectParameters());
            menuReports = new ToolStripMenuItem(Caption("MenuReports"));
            menuLanguage = new ToolStripMenuItem(Caption("MenuLanguage"));
            file.DropDownItems.AddRange(new ToolStripItem[] { menuReports, menuLanguage });
            file.DropDownItems.Add(Caption("MenuLogout"), null, (s, e) => Logout());
            file.DropDownItems.Add(Caption("MenuExit"), null, (s, e) => Close());
            menu.Items.Add(file);

            // Used when loading Menu.xml from the application's Reports folder does not give a
            // UTMenuItemSettings.
            var menuFile = new UTMenuItemSettings();
            string menuPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Menu.xml");
            // At most 30 report entries are added, in file order.
            foreach (var item in (UTSerializer.Load(menuPath, typeof(UTMenuItemSettings)) as UTMenuItemSettings ?? menuFile).MenuItems.Take(30))
            {
                // Each entry first asks for a saved session file, then makes its report from it.
                menuReports.DropDownItems.Add(item.MenuEntryName, null, (s, e) => { var path = AskFile(false, "*.xml|*.xml"); if (path != null) MakeReport(path, item); });
            }
            // One entry per distinct trimmed language name found in any meter type group
            // description.
            foreach (var language in SQLiteUnitOfWork.Instance.MeterTypeGroupRepository.GetAll().SelectMany(g => g.MeterTypeGroupDescription).Select(d => d.mtgdLanguage.Trim()).Distinct())
            {
                menuLanguage.DropDownItems.Add(language, null, (s, e) => ChangeLanguage(language));
            }

            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);
            // dataPanel is added first so that, with WinForms docking, it fills only the space
            // left by the tree, the menu and the status strip.
            Controls.AddRange(new Control[] { dataPanel, FunctionGroup, menu, statusStrip });
            MainMenuStrip = menu;

            // Each tree click replaces the shown panel with one the factory builds for the clicked
            // values.
            FunctionGroup.MeterFunctionClicked += movs => ShowDataControl(Factory.CreateDataControl(movs, GlobalSettings.UTUserSettings.ShowObisCode));
            FunctionGroup.UserSelectedParametersClicked += movs => ShowDataControl(Factory.CreateUserSelectedParametersDataControl(movs, GlobalSettings.UTUserSettings.ShowObisCode));
            // Subscribed on a shared factory instance, so OnFormClosed unsubscribes it.
            MeterFunctionTreeFactory.Instance.OnMeterFunctionTreeBuild += TreeBuilt;
            // Loaded at start, so the user's own meter passwords are in place before any
            // connection.
            LoadCustomPasswords();
            ShowConnected(false);
        }

        private static string Caption(string key)
        {
            return TextMainForm.ResourceManager.GetString(key, TextMainForm.Culture) ?? key;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Set first, so a session event raised during the disconnect below is no longer
            // posted.
            lock (closing) closed = true;
            MeterFunctionTreeFactory.Instance.OnMeterFunctionTreeBuild -= TreeBuilt;
            Session?.Disconnect();
            base.OnFormClosed(e);
        }

        private void ShowConnected(bool connected)
        {
            status.Text = Caption(connected ? "StatusConnected" : "StatusDisconnected");
            menuConnect.Enabled = !connected;
            menuDisconnect.Enabled = connected;
        }

        /// <summary>Runs an action of the session's events on the window's thread; none after the window closed.</summary>
        private void Post(Action action)
        {
            // BeginInvoke queues the action without waiting for it to run.
            lock (closing) if (!closed) BeginInvoke(action);
        }

        private void ShowError(string description, string caption)
        {
            // Posted, because error events arrive from the connection's thread.
            Post(() => ShowMessage(description, caption));
        }

        private void ShowOverlay(Control control)
        {
            HideOverlay();
            overlay = control;
            overlay.Dock = DockStyle.Fill;
            // Added over whatever panel is shown, and brought to the front to cover it.
            dataPanel.Controls.Add(overlay);
            overlay.BringToFront();
        }

        private void HideOverlay()
        {
            // Disposing the control also takes it out of dataPanel.
            overlay?.Dispose();
            overlay = null;
        }

        public void ShowDataControl(Control control)
        {
            // The old panel is disposed, so it can unhook its own session and language events.
            CurrentDataControl?.Dispose();
            CurrentDataControl = control;
            // The factory forwards the errors of the other panels.
            if (control is IntervalLoggerControl || control is CombinedKeyValueDataControl) ((DataControl)control).ShowErrorWindow += ShowError;
            control.Dock = DockStyle.Fill;
            dataPanel.Controls.Add(control);
        }

        /// <summary>The user's custom meter passwords, kept per user, go to the value factory.</summary>
        private void LoadCustomPasswords()
        {
            // Cleared first, so a previous user's passwords do not remain in the factory.
            MeterObjectValueFactory.Instance.ClearCustomPasswords();
            // A user with no stored passwords gets an empty set.
            foreach (var password in new UserMeterPasswordSettings().GetProperty(UserLogin.User.userName) ?? new Dictionary<string, string>())
            {
                MeterObjectValueFactory.Instance.AddCustomPassword(password.Key, password.Value);
            }
        }

        public void EditConnectionSettings()
        {
            using (var dialog = new ConnectionSettingsForm(UserLogin))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only on OK: stores a copy of the factory's current custom passwords under
                    // the user name and saves the settings.
                    new UserMeterPasswordSettings().SetProperty(UserLogin.User.userName, new Dictionary<string, string>(MeterObjectValueFactory.Instance.CustomPasswords));
                    GlobalSettings.UTUserSettings.Save();
                }
            }
        }

        /// <summary>
        /// Builds the user's connection stack, connects and discovers the meter; the function tree follows.
        /// The previous session's tree, panel factory and panel are dropped first.
        /// </summary>
        public void Connect()
        {
            // The old session, panel factory, panel and tree are all dropped before the new
            // session is built, so no panel stays bound to a disconnected session.
            Session?.Disconnect();
            Factory = null;
            CurrentDataControl?.Dispose();
            CurrentDataControl = null;
            FunctionGroup.MeterFunctionTree = new MeterFunctionTree();
            FunctionGroup.Enabled = false;
            Session = new MeterSession { UserSession = UserLogin };
            // Every connection change updates the status text, and each new connection starts
            // meter discovery.
            Session.ConnectionStatusChanged += connected => Post(() => { ShowConnected(connected); if (connected) Discover(); });
            Session.ConnectionError += e => ShowError(ErrorText.GetStringByID(e.ID, e.Args), Caption("Error"));
            Session.ConnectionForcedDisconnectError += e => ShowError(ErrorText.GetStringByID(e.ID, e.Args), Caption("Error"));
            // A wrong Mode C password leads to a password prompt on the window's thread.
            Session.ModeCPasswordIncorrectActionFinished += () => Post(AskModeCPassword);
            Session.StartReadingBillingData += () => Post(() => menu.Enabled = false);
            Session.FinishReadingBillingData += () => Post(() => menu.Enabled = true);
            // Any data change in the session refreshes the tree on the window's thread.
            Session.DataChanged += () => Post(FunctionGroup.UpdateMeterFunctionTree);
            DaylightSavingTimeHelper.Reset();
            DaylightSavingTimeHelper.ReadDSTBitFromDevice();
            // Cleared so values cached from the previous meter are not saved with the new one.
            MeterFunctionTreeFactory.Instance.Cache.Clear();
            try
            {
                // Only errors thrown here are caught; later failures arrive through the
                // ConnectionError events above.
                Session.InitSession();
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, Caption("Error"));
            }
        }

        private void Discover()
        {
            // The wait message stays until discovery reports a result or an error.
            ShowOverlay(new GenericWaitDialog(TextDetectingMeterMessage.DetectMeter));
            var discovery = new MeterDiscovery(Session.CommunicationInterface);
            discovery.OnSuccessMeterDiscovery += (s, e) => Post(() => MeterTypesFound(e.MeterTypes));
            discovery.OnErrorMeterDiscovery += (s, e) => Post(() => { HideOverlay(); ShowMessage(e.ErrorMessage, Caption("Error")); });
            discovery.DiscoverMeter();
        }

        private void MeterTypesFound(List<MeterType> meterTypes)
        {
            HideOverlay();
            // A single type is taken at once, several are offered in a chooser overlay, and none
            // gives an error message.
            if (meterTypes.Count == 1)
            {
                SelectMeterType(meterTypes[0]);
            }
            else if (meterTypes.Count > 1)
            {
                var chooser = new MeterTypeControl(meterTypes);
                chooser.OnSelectMeterTypeSuccess += SelectMeterType;
                ShowOverlay(chooser);
            }
            else
            {
                ShowMessage(Caption("NoMeterType"), Caption("Error"));
            }
        }

        public void SelectMeterType(MeterType meterType)
        {
            // The type is stored on the session first, because MeterTypeDescription, used for the
            // tree, comes from it.
            Session.SelectedMeterType = meterType;
            ShowOverlay(new ParsingMeterFunctionTreeMessage());
            // The tree comes back through OnMeterFunctionTreeBuild, which calls TreeBuilt.
            MeterFunctionTreeFactory.Instance.CreateMeterFunctionTree(UserLogin.Language, Session.MeterTypeDescription, UserLogin.User);
        }

        private void TreeBuilt(MeterFunctionTree tree)
        {
            // The tree event can come from another thread, so all of the following runs on the
            // window's thread.
            Post(() =>
            {
                HideOverlay();
                Session.MeterFunctionTree = tree;
                FunctionGroup.MeterFunctionTree = tree;
                FunctionGroup.Enabled = true;
                // A new factory for each built tree, tied to the current session; its errors are
                // shown through ShowError.
                Factory = new DataControlFactory(Session);
                Factory.ShowErrorWindow += ShowError;
                // Adds the user's saved parameter list for this meter type to the new tree.
                ShowSelectedParameters();
            });
        }

        private List<MeterObjectValue> AllValues()
        {
            // Flattens the tree's two levels, groups and then nodes, into one list of values.
            return Session.MeterFunctionTree.Nodes.SelectMany(group => group.Nodes).SelectMany(node => node.MeterObjectValues).ToList();
        }

        private void AskModeCPassword()
        {
            // A cancelled prompt gives null and leaves the password unchanged.
            string password = AskPassword(Caption("ModeCPasswordIncorrect"));
            if (password == null) return;
            MeterObjectValueFactory.Instance.AddCustomPassword("ModeCPassword", password);
            Session.CommunicationInterface.SetModeCPassword(password);
            Session.ModeCPasswordIncorrect = false;
        }

        /// <summary>Asks the user for a password; tests answer it instead.</summary>
        public Func<string, string> AskPassword = prompt =>
        {
            // Returns the text only when the dialog closes with OK; closing it any other way gives
            // null.
            using (var dialog = new Form { Text = prompt, Width = 320, Height = 110, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var box = new TextBox { Left = 10, Top = 10, Width = 200, UseSystemPasswordChar = true };
                var ok = new Button { Text = "OK", Left = 220, Top = 8, DialogResult = DialogResult.OK };
                dialog.Controls.AddRange(new Control[] { box, ok });
                dialog.AcceptButton = ok;
                return dialog.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        };

        /// <summary>Saves what the session read, with the user, stack, meter and error codes, as a session file.</summary>
        public void SaveSession(string path)
        {
            // A failed save is reported only through OnSaveReport.
            var reporter = new Reporter();
            reporter.OnSaveReport += (s, e) => { if (!e.Success) ShowMessage(e.ErrorMessage, Caption("Error")); };
            reporter.SetUser(UserLogin);
            reporter.SetConnectionSettings(new UserConnectionSettings());
            reporter.SetMeterSettings(Session, UserLogin.Language);
            reporter.SetCache(MeterFunctionTreeFactory.Instance.Cache);
            reporter.SetErrorCodes(new ErrorCodeCollection(SQLiteUnitOfWork.Instance.ErrorCodeRepository.GetAll()), UserLogin.Language);
            // Requires a connected session with a tree, since the meter settings come from
            // Session.
            reporter.Save(path, path);
        }

        /// <summary>Turns a saved session into the report of a menu item, beside the session file.</summary>
        public void MakeReport(string sessionPath, Shared.Infra.MenuItem item)
        {
            // Placed beside the session file: "meter1.xml" with FilenameEnd "_sum" and extension
            // "html" gives "meter1_sum.html" in the same folder.
            string output = Path.Combine(Path.GetDirectoryName(sessionPath), Path.GetFileNameWithoutExtension(sessionPath) + item.FilenameEnd + "." + item.FilenameExtension);
            // The stylesheet path in the menu item is taken relative to the application folder.
            var generator = new RepGenerator(sessionPath, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, item.XSLTransform), output);
            // On success the message is the new file's path; on failure it is the error text, both
            // captioned with the menu entry.
            generator.Create += (s, e) => ShowError(e.Success ? output : e.ErrorMessage, item.MenuEntryName);
            generator.CreateReport();
        }

        /// <summary>Puts the values of a saved session into the tree and the panel shown; the values refused are named.</summary>
        public void ImportSession(string path)
        {
            try
            {
                var reporter = new Reporter();
                reporter.Load(path);
                // SetValues is also told whether a meter is connected, and it returns the values
                // it refused.
                var refused = FunctionGroup.SetValues(reporter.MeterFile, false, Session != null && Session.IsConnected);
                (CurrentDataControl as KeyValueDataControl)?.InvalidateUi();
                // Lists each refused value as its code and name, one per line.
                if (refused.Count > 0) ShowMessage(Caption("ImportRefused") + Environment.NewLine + string.Join(Environment.NewLine, refused.Select(v => v.Code + " " + v.Name)), Caption("Error"));
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, Caption("Error"));
            }
        }

        public void SelectParameters()
        {
            // Does nothing before a tree has been built.
            if (Factory == null) return;
            // Item1 is the file stored with the meter type's selection, passed on so the editor
            // saves it again with each change.
            var file = new UserMeterSelectedParameterSettings().GetProperty(Session.MeterTypeDescription).Item1;
            using (var dialog = new Form { Text = Caption("MenuSelectParameters"), Width = 600, Height = 500 })
            {
                // The editor saves every tick at once, so nothing needs saving when the dialog
                // closes.
                var editor = Factory.CreateEditParameterListControl(AllValues(), file, Session.MeterTypeDescription);
                editor.Dock = DockStyle.Fill;
                dialog.Controls.Add(editor);
                dialog.ShowDialog(this);
            }
            // Run after the dialog closes, so the tree shows the new selection.
            ShowSelectedParameters();
        }

        private void ShowSelectedParameters()
        {
            // Entries may hold several codes split at ';': "A;B" adds both A and B. Codes not in
            // the current tree are left out.
            var selected = new UserMeterSelectedParameterSettings().GetProperty(Session.MeterTypeDescription).Item2.SelectMany(s => s.Split(';')).ToList();
            FunctionGroup.AddOrUpdateUserParameterList(AllValues().Where(v => selected.Contains(v.Code)).ToList());
        }

        public void ChangeLanguage(string language)
        {
            // The change is stored for the user and set on the login before the application's
            // texts are switched.
            UserLogin.ChangeLanguage(language);
            UserLogin.Language = language;
            Program.ApplyLanguage(language);
        }

        /// <summary>
        /// The window closes with LoggedOut set, so its caller can tell a logout from an exit.
        /// </summary>
        public void Logout()
        {
            Session?.Disconnect();
            Session = null;
            UserLogin.Logout();
            LoggedOut = true;
            Close();
        }
    }
}
