/*
 * Starts the application by preparing paths, settings and logging, then loops between a login
 * dialog and the main form. Start runs once before any form opens, so GlobalSettings is filled
 * before LoginForm and MainForm use it. Each pass builds a fresh UserLogin that both forms share.
 * ApplyLanguage sets one language in the user settings, database, error list and translations.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Collections;

namespace Fenrinor.UI
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenrinor"));
            Application.EnableVisualStyles();
            while (true)
            {
                var userLogin = new UserLogin();
                using (var login = new LoginForm(userLogin))
                {
                    // Any result other than OK ends the program, and the using disposes the dialog
                    // before the main form is built.
                    if (login.ShowDialog() != DialogResult.OK) return;
                }
                var mainForm = new MainForm(userLogin);
                Application.Run(mainForm);
                // Only a true LoggedOut sends the loop back to a new login; any other close of the
                // main form exits.
                if (!mainForm.LoggedOut) return;
            }
        }

        /// <summary>
        /// Makes the language the active one: database texts, error texts and the culture follow.
        /// </summary>
        public static void ApplyLanguage(string language)
        {
            GlobalSettings.UTUserSettings.CurrentLanguage = language;
            SQLiteUnitOfWork.Instance.SetActiveLanguage(language);
            ErrorList.Instance.FillDictionary(language);
            LocalizationManager.Instance.ReloadTranslations();
        }

        /// <summary>
        /// Sets the paths of GlobalSettings, loads the settings (defaults where a file is missing)
        /// and configures logging from the file beside the exe;
        /// a missing UTSettings.xml is written with its defaults.
        /// </summary>
        public static void Start(string dataFolder)
        {
            string exeFolder = AppDomain.CurrentDomain.BaseDirectory;
            // Relative paths used later then resolve against the exe folder rather than the folder
            // the program was started from.
            Environment.CurrentDirectory = exeFolder;
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(exeFolder, "log4net.config")));

            Directory.CreateDirectory(dataFolder);
            // Trimming before appending leaves exactly one trailing separator: both C:\Data and
            // C:\Data\ give C:\Data\.
            GlobalSettings.DataPath = dataFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            GlobalSettings.UTUserSettingsFullPath = Path.Combine(dataFolder, "UTUserSettings.xml");
            GlobalSettings.XsdLocation = Path.Combine(exeFolder, "Reports", "Session.xsd");
            GlobalSettings.MeterDatabaseLocation = Path.Combine(exeFolder, "Databases", "Fenrinor-Meter-Database.sqlite");

            string settingsFile = Path.Combine(dataFolder, GlobalSettings.UTSettingsFileName);
            if (!File.Exists(settingsFile)) UTSerializer.Save(settingsFile, new UTSettings());
            // A null result, or an object that is not UTSettings, falls back to default settings.
            GlobalSettings.UTSettings = UTSerializer.Load(settingsFile, typeof(UTSettings)) as UTSettings ?? new UTSettings();
            GlobalSettings.UTUserSettings = new UTUserSettings();
        }
    }
}
