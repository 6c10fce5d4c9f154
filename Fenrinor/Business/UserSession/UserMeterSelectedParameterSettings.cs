/*
 * Reads and writes a file name and parameter list per key through UTUserSettings. Blank keys are
 * ignored on write.
 */
using System.Collections.Generic;
using static Shared.Infra.GlobalSettings;

namespace Fenrinor.Business.UserSession
{
    public class UserMeterSelectedParameterSettings
    {
        public (string, List<string>) GetProperty(string key)
        {
            // A blank key returns an empty string and empty list rather than null, so callers can
            // use the tuple directly.
            var result = (string.Empty, new List<string>());

            if (!string.IsNullOrWhiteSpace(key))
            {
                result = UTUserSettings.GetMeterSelectedParameterProperty(key);
            }
            return result;
        }

        public void SetProperty(string key, string file, List<string> value)
        {
            if (string.IsNullOrWhiteSpace(key))
                return;

			UTUserSettings.AddOrUpdateMeterSelectedParameterProperty(key, file, value);
        }
    }
}
