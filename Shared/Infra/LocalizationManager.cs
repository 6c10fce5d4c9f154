using System;
using System.Globalization;
using System.Threading;

namespace Shared.Infra
{
    /// <summary>
    /// Keeps the culture of the user's language and tells the screens when the language changes.
    /// </summary>
    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new LocalizationManager();

        public event EventHandler LanguageChanged;

        public CultureInfo SystemCulture { get; private set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// Takes the culture of the user's current language into this thread.
        /// </summary>
        public void UpdateCurrentLanguage()
        {
            string language = GlobalSettings.UTUserSettings.CurrentLanguage;
            if (!string.IsNullOrWhiteSpace(language))
            {
                SystemCulture = CultureInfo.GetCultureInfo(language.Trim());
            }
            Thread.CurrentThread.CurrentCulture = SystemCulture;
            Thread.CurrentThread.CurrentUICulture = SystemCulture;
        }

        /// <summary>
        /// Takes the current language and lets every screen translate itself again.
        /// </summary>
        public void ReloadTranslations()
        {
            UpdateCurrentLanguage();
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
