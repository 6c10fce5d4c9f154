using System;
using System.Drawing;
using System.IO;

namespace Shared.Infra
{
    /// <summary>
    /// Paths, colours and the settings objects the whole program shares. The start sets the paths;
    /// the colours and default names come first, because the UTSettings constructor reads them.
    /// </summary>
    public static class GlobalSettings
    {
        public static Color LightBlue = Color.FromArgb(214, 227, 242);
        public static Color DarkGrey = Color.FromArgb(128, 128, 128);
        public static Color MediumGrey = Color.FromArgb(208, 208, 208);
        public static Color LightGrey = Color.FromArgb(235, 235, 235);

        public static string DefaultAboutBoxImgFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "about.png");
        public static string DefaultBackgroundImgFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "background.png");
        public static string DefaultIconFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "icon.png");

        /// <summary>Folder for the program's own files; ends with a separator, because relative save paths are appended to it.</summary>
        public static string DataPath = AppDomain.CurrentDomain.BaseDirectory;
        public static string UTSettingsFileName = "UTSettings.xml";
        public static string UTUserSettingsFullPath;
        public static string XsdLocation;
        public static string MeterDatabaseLocation;

        public static UTSettings UTSettings = new UTSettings();
        public static UTUserSettings UTUserSettings = new UTUserSettings();

        /// <summary>The same object as UTSettings.</summary>
        public static UTSettings Settings { get { return UTSettings; } set { UTSettings = value; } }
    }
}
