/*
 * Drives the main window end to end: connecting and choosing a meter type, reconnecting, editing
 * connection settings, switching language and logging out, and reading again after a refused
 * password. Each test builds its own ProgramSession. It starts the meter server, logs in and shows
 * the window on its own UI thread. Calls that touch controls go through Run so they execute on
 * that thread, and WaitUntil polls for states the window reaches asynchronously. Messages collects
 * the texts the window would have shown in a message box, so an empty list means nothing was
 * reported.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Fenrinor.UI;
using Fenrinor.UI.UserControls;
using Shared.Infra;
using Shared.MeterDatabase;
using Xunit;

namespace Fenrinor.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The default session has already connected and chosen MT100 in its constructor, so these
        /// asserts check the state it leaves behind.
        /// </summary>
        [Fact]
        public void ConnectDiscoversChosenMeterTypeAndShowsItsFunctionTree()
        {
            using (var program = new ProgramSession())
            {
                Assert.Equal("MT100", program.Form.Session.MeterTypeDescription);
                // The identification line is kept with its trailing CR LF.
                Assert.Equal("/KAM5MT100\r\n", program.Form.Session.IdentificationLine);
                var groups = program.Form.Session.MeterFunctionTree.Nodes.Select(n => n.Name).ToList();
                Assert.Contains("Loggers", groups);
                Assert.Empty(program.Messages);
            }
        }
    

        [Fact]
        public void ConnectDropsThePreviousSessionsTreeFactoryAndPanel()
        {
            using (var program = new ProgramSession())
            {
                // A data panel is opened first, so the reconnect has a factory, a current panel
                // and a filled tree to drop.
                var values = program.Form.Session.MeterFunctionTree.Nodes.SelectMany(g => g.Nodes).Single(n => n.Name == "Energy registers").MeterObjectValues;
                program.Run(() => program.Form.ShowDataControl(program.Form.Factory.CreateDataControl(values, false)));
                program.Run(() => program.Form.Session.Disconnect());
                program.Run(() => program.Form.Connect());
                // Once the chooser overlay is back, the asserts check that the old factory, panel
                // and tree are gone before any type is chosen.
                ProgramSession.WaitUntil(() => program.Form.Overlay is MeterTypeControl, "meter type chooser");
                Assert.Null(program.Form.Factory);
                Assert.Null(program.Form.CurrentDataControl);
                Assert.Empty(program.Form.FunctionGroup.MeterFunctionTree.Nodes);
                // Enabled is read through Run because it is a control property that must be read
                // on the UI thread.
                Assert.False(program.Run(() => program.Form.FunctionGroup.Enabled));
                var type = SQLiteUnitOfWork.Instance.MeterTypeRepository.GetAll().Single(t => t.mtDescription == "MT100");
                program.Run(() => program.Form.SelectMeterType(type));
                // A non-null Factory is the sign that the new function tree has been built.
                ProgramSession.WaitUntil(() => program.Form.Factory != null, "function tree");
                Assert.True(program.Run(() => program.Form.FunctionGroup.Enabled));
            }
        }

        [Fact]
        public void CustomMeterPasswordEnteredInTheSettingsDialogIsSavedForTheUser()
        {
            using (var program = new ProgramSession(connect: false))
            {
                // Queued with BeginInvoke so this thread is free to look for the dialog while the
                // call that opens it has not yet returned.
                program.Form.BeginInvoke((System.Action)program.Form.EditConnectionSettings);
                ConnectionSettingsForm dialog = null;
                // The assignment inside the condition keeps the dialog found on the UI thread for
                // the steps below.
                ProgramSession.WaitUntil(() => (dialog = program.Run(() => Application.OpenForms.OfType<ConnectionSettingsForm>().FirstOrDefault())) != null, "settings dialog");
                program.Run(() =>
                {
                    // The stack is chosen before the layer because the layer is picked from
                    // SelectedStack's list.
                    dialog.SelectStack(dialog.Settings.AvailableConnectionStacks.Single(s => s.csName == "Ethernet"));
                    dialog.SelectLayer(dialog.Settings.SelectedStack.ConnectionLayer.Single(l => l.clType == "GSM5i1107"));
                    var box = dialog.LayerControl.Controls.Find("txtModeCPassword", true).Single();
                    box.Focus();
                    box.Text = "12121212";
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                // IsDisposed is read on the UI thread; the dialog counts as closed once it has
                // been disposed.
                ProgramSession.WaitUntil(() => program.Run(() => dialog.IsDisposed), "settings dialog closed");
                // The settings file must not hold the password as typed, yet after reloading the
                // settings the stored value for admin reads back as 12121212.
                Assert.DoesNotContain("12121212", File.ReadAllText(GlobalSettings.UTUserSettingsFullPath));
                GlobalSettings.UTUserSettings.Load();
                Assert.Equal("12121212", new UserMeterPasswordSettings().GetProperty("admin")["ModeCPassword"]);
            }
        }

        [Fact]
        public void StackAndFileChosenInTheSettingsDialogAreUsedAtTheNextConnect()
        {
            using (var program = new ProgramSession(connect: false))
            {
                // A fresh folder per test keeps the copied session file apart from other tests.
                string session = Path.Combine(TestData.NewFolder(), "meter.xml");
                File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Sessions", "Session.xml"), session);
                program.Run(() =>
                {
                    // The dialog is built and shown directly, so Apply's result can be checked and
                    // Connect called within the same UI-thread call.
                    using (var dialog = new ConnectionSettingsForm(program.Form.UserLogin))
                    {
                        dialog.Show();
                        dialog.SelectStack(dialog.Settings.AvailableConnectionStacks.Single(s => s.csName == "File"));
                        dialog.SelectLayer(dialog.Settings.SelectedStack.ConnectionLayer.Single(l => l.clType == "File"));
                        var box = dialog.LayerControl.Controls.Find("txtFileLocation", true).Single();
                        box.Focus();
                        box.Text = session;
                        Assert.True(dialog.Apply());
                    }
                    program.Form.Connect();
                });
                // No SelectMeterType call comes first: with the File stack the tree is expected to
                // be built without the chooser.
                ProgramSession.WaitUntil(() => program.Form.Factory != null, "function tree");
                // GT200 comes from the copied file rather than the session's MT100, which shows
                // the file layer was used.
                Assert.Equal("GT200", program.Form.Session.MeterTypeDescription);
                Assert.Equal("/WIG5GT200\r\n", program.Form.Session.IdentificationLine);
            }
        }

        [Fact]
        public void LanguageMenuChangesTheCultureAndLogOutClosesTheWindowKeepingTheLanguage()
        {
            using (var program = new ProgramSession(connect: false))
            {
                program.Run(() => program.Form.ChangeLanguage("de-DE"));
                Assert.Equal("de-DE", LocalizationManager.Instance.SystemCulture.Name);
                program.Run(() => program.Form.Logout());
                // Logout is expected to close and dispose the window, which Dispose then skips.
                ProgramSession.WaitUntil(() => program.Form.IsDisposed, "window closed");
                Assert.True(program.Form.LoggedOut);
                // Logging in again through the same UserLogin reads back the language stored for
                // admin.
                Assert.True(program.Form.UserLogin.Login("admin", "admin"));
                Assert.Equal("de-DE", program.Form.UserLogin.Language);
                // The language is set back to en-US and the user logged out, so later sessions for
                // admin do not start in German.
                program.Form.UserLogin.ChangeLanguage("en-US");
                program.Form.UserLogin.Logout();
            }
        }
    

        [Fact]
        public void WrongModeCPasswordIsAskedForAgainAndTheNextReadUsesIt()
        {
            // The wrong password is stored for admin before the session starts, so the first read
            // uses it.
            string folder = TestData.NewFolder();
            TestData.Start(folder);
            new UserMeterPasswordSettings().SetProperty("admin", new Dictionary<string, string> { { "ModeCPassword", "99999999" } });
            GlobalSettings.UTUserSettings.Save();
            using (var program = new ProgramSession(folder: folder))
            {
                string asked = null;
                // The hook returns 00000000 for a non-null prompt and null otherwise; because the
                // assignment's value is returned, asked always equals what was answered.
                program.Form.AskPassword = prompt => asked = prompt == null ? null : "00000000";
                var values = program.Form.Session.MeterFunctionTree.Nodes.SelectMany(g => g.Nodes).Single(n => n.Name == "Energy registers").MeterObjectValues;
                Control panel = null;
                program.Run(() => program.Form.ShowDataControl(panel = program.Form.Factory.CreateDataControl(values, false)));
                program.Run(() => ((Button)panel.Controls.Find("btnRead", true).Single()).PerformClick());
                // The first read fails with the stored password, and the hook is expected to be
                // asked.
                ProgramSession.WaitUntil(() => asked != null, "mode C password asked");
                ProgramSession.WaitUntil(() => program.Run(() => panel.Controls.Find("btnRead", true).Single().Enabled), "read ended");
                System.Threading.Thread.Sleep(1000); // the break that ends the refused session
                program.Run(() => ((Button)panel.Controls.Find("btnRead", true).Single()).PerformClick());
                // The second read must succeed with the password given at the prompt, leaving
                // every value in the read state.
                ProgramSession.WaitUntil(() => values.All(v => v.State == UTEnums.MeterObjectValueStates.read), "values read");
            }
        }
    }
}
