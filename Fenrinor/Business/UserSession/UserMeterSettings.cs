/*
 * Reads and writes a string meter setting per key through UTUserSettings, ignoring blank keys.
 */
using static Shared.Infra.GlobalSettings;

namespace Fenrinor.Business.UserSession
{
    public class UserMeterSettings
    {
        public string GetProperty(string key)
        {
            // Returned unchanged when the key is blank.
            string result = null;

            if (!string.IsNullOrWhiteSpace(key))
            {
                result = UTUserSettings.GetMeterProperty(key);
            }
            return result;
        }

        public void SetProperty(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                return;

			UTUserSettings.AddOrUpdateMeterProperty(key, value);
        }
    }
}
