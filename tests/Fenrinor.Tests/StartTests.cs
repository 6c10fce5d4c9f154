/*
 * Checks start-up: settings saved in a data folder load again when the program restarts in that
 * folder, and after an admin login the main window can be shown and closed.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Fenrinor.UI;
using Shared.Infra;
using Xunit;

namespace Fenrinor.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsSettingsWrittenBefore()
        {
            string folder = TestData.NewFolder();
            TestData.Start(folder);
            GlobalSettings.UTSettings.ScreenTransparency = 42;
            GlobalSettings.UTUserSettings.BlockSize = 12;
            UTSerializer.Save(GlobalSettings.UTSettingsFileName, GlobalSettings.Settings);
            GlobalSettings.UTUserSettings.Save();

            // Restarting in the same folder makes Start read the settings files saved just before.
            TestData.Start(folder);

            Assert.Equal(42, GlobalSettings.UTSettings.ScreenTransparency);
            // The block size set on UTUserSettings is read back through GlobalSettings.Settings.
            Assert.Equal(12, GlobalSettings.Settings.BlockSize);
            // DataPath ends with a separator, so a file name can be appended to it directly.
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), GlobalSettings.DataPath);
        }

        [Fact]
        public void MainWindowOpensAndCloses()
        {
            TestData.Start();
            var login = new UserLogin();
            Assert.True(login.Login("admin", "admin"));
            // WinForms runs on an STA thread, and any exception thrown there, failed asserts
            // included, is thrown again on the test thread.
            TestData.RunOnUiThread(() =>
            {
                var form = new MainForm(login);
                bool shown = false;
                // Closing from Shown ends the message loop, so Application.Run returns and the
                // flag can be checked.
                form.Shown += (s, e) => { shown = true; form.Close(); };
                Application.Run(form);
                Assert.True(shown);
            });
        }
    }
}
