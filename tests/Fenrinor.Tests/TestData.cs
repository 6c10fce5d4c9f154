using System;
using System.IO;
using System.Threading;
using Fenrinor.UI;
using Shared.Infra;

namespace Fenrinor.Tests
{
    /// <summary>
    /// Folders for a test's files and a thread for its windows.
    /// </summary>
    public static class TestData
    {
        private static readonly string Database = CopyDatabase();

        private static string CopyDatabase()
        {
            string copy = Path.Combine(NewFolder(), "meter.sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases", "Fenrinor-Meter-Database.sqlite"), copy);
            return copy;
        }

        /// <summary>
        /// The program's start in a data folder of its own, on a copy of the shipped database that the tests may change.
        /// </summary>
        public static void Start(string folder = null)
        {
            Program.Start(folder ?? NewFolder());
            GlobalSettings.MeterDatabaseLocation = Database;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "fenrinor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void RunOnUiThread(Action action)
        {
            Exception failure = null;
            var thread = new Thread(() => { try { action(); } catch (Exception e) { failure = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null) throw new Exception("UI thread failed", failure);
        }
    }
}
