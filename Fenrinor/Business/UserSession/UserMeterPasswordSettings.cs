/*
 * Reads and writes per-key meter password dictionaries through UTUserSettings. A null, empty or
 * whitespace key skips storage: writes do nothing and reads return null.
 */
using System.Collections.Generic;
using static Shared.Infra.GlobalSettings;

namespace Fenrinor.Business.UserSession
{
    public class UserMeterPasswordSettings
    {
        public Dictionary<string, string> GetProperty(string key)
        {
            // Stays null when the key is blank.
            Dictionary<string, string> result = null;

            if (!string.IsNullOrWhiteSpace(key))
            {
                result = UTUserSettings.GetMeterPasswordProperty(key);
            }

            return result;
        }

        public void SetProperty(string key, Dictionary<string, string> value)
        {
            if (string.IsNullOrWhiteSpace(key))
                return;

			UTUserSettings.AddOrUpdateMeterPasswordProperty(key, value);
		}
    }    
}
