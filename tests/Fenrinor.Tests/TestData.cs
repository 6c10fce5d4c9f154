using System;
using System.IO;
using System.Threading;

namespace Fenrinor.Tests
{
    /// <summary>
    /// Folders for a test's files and a thread for its windows.
    /// </summary>
    public static class TestData
    {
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
