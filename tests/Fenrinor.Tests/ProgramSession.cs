/*
 * Builds the running program for a test. It starts a MeterServer, logs in, saves Ethernet settings
 * that point at the server's port and runs MainForm on its own STA thread. Unless connect is
 * false, it also connects and chooses the meter type. Run marshals work onto that thread through
 * Invoke, and WaitUntil polls a condition. Dispose closes the window, joins the thread and stops
 * the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Fenrinor.UI;
using Fenrinor.UI.UserControls;
using MeterStandIn;
using Shared.MeterDatabase;
using Xunit;
using static Shared.Infra.UTEnums;

namespace Fenrinor.Tests
{
    /// <summary>
    /// The program's main window, logged in and connected over the Ethernet stack to the stand-in meter, with the
    /// meter type chosen and the function tree built, as a user gets it from the start.
    /// </summary>
    public sealed class ProgramSession : IDisposable
    {
        public MeterServer Server { get; } = new MeterServer();
        public MainForm Form { get; private set; }
        public List<string> Messages { get; } = new List<string>();
        private readonly Thread ui;

        /// <summary>
        /// The user name is also used as the password.
        /// </summary>
        public ProgramSession(string user = "admin", string meterType = "MT100", string folder = null, bool connect = true)
        {
            TestData.Start(folder);
            Server.Start(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "meter-data.txt"), false);
            var login = new UserLogin();
            Assert.True(login.Login(user, user));
            Fenrinor.UI.Program.ApplyLanguage(login.Language);
            var settings = new UserConnectionSettings();
            settings.SelectedStack = settings.AvailableConnectionStacks.Single(s => s.csName == "Ethernet");
            // Server.Port is read after Start, so the settings point at the port the server
            // actually took.
            settings.SetProperty("Port", Server.Port.ToString(), LayerType.Ethernet);
            settings.SaveSettings();

            // Form is assigned on the UI thread, so the constructor must wait for Shown before
            // using it.
            var shown = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                // Texts meant for a message box go to Messages instead, so tests do not block on a
                // dialog and can assert on what was reported.
                Form = new MainForm(login) { ShowMessage = (text, caption) => Messages.Add(text) };
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            // Windows Forms needs a single-threaded apartment for its UI thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.WaitOne(10000), "main window not shown");
            if (!connect) return;
            Run(() => Form.Connect());
            WaitUntil(() => Form.Overlay is MeterTypeControl, "meter type chooser");
            var type = SQLiteUnitOfWork.Instance.MeterTypeRepository.GetAll().Single(t => t.mtDescription == meterType);
            Run(() => Form.SelectMeterType(type));
            // A non-null Factory marks the built function tree.
            WaitUntil(() => Form.Factory != null, "function tree");
        }

        public void Run(Action action)
        {
            Form.Invoke(action);
        }

        public T Run<T>(Func<T> function)
        {
            return (T)Form.Invoke(function);
        }

        public static void WaitUntil(Func<bool> condition, string what, int milliseconds = 15000)
        {
            // The condition is checked every 50 ms; the test fails once the deadline has passed
            // and it still does not hold.
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            // The window may already be disposed, for instance after a logout.
            if (!Form.IsDisposed) Run(() => Form.Close());
            // The join waits at most 10 seconds, so a hung UI thread does not stop the server from
            // being stopped.
            ui.Join(10000);
            Server.Stop();
        }
    }
}
