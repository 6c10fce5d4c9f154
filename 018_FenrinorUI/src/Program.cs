using System;
using System.IO;
using System.Windows.Forms;
using Shared.Infra;

namespace Fenrinor.UI
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenrinor"));
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Sets the paths of GlobalSettings, loads the settings (defaults where a file is missing)
        /// and configures logging from the file beside the exe.
        /// </summary>
        public static void Start(string dataFolder)
        {
            string exeFolder = AppDomain.CurrentDomain.BaseDirectory;
            Environment.CurrentDirectory = exeFolder;
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(exeFolder, "log4net.config")));

            Directory.CreateDirectory(dataFolder);
            GlobalSettings.DataPath = dataFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            GlobalSettings.UTUserSettingsFullPath = Path.Combine(dataFolder, "UTUserSettings.xml");
            GlobalSettings.XsdLocation = Path.Combine(exeFolder, "Reports", "Session.xsd");
            GlobalSettings.MeterDatabaseLocation = Path.Combine(exeFolder, "Databases", "Fenrinor-Meter-Database.sqlite");

            GlobalSettings.UTSettings = UTSerializer.Load(Path.Combine(dataFolder, GlobalSettings.UTSettingsFileName), typeof(UTSettings)) as UTSettings ?? new UTSettings();
            GlobalSettings.UTUserSettings = new UTUserSettings();
        }
    }
}
