using Shared.Infra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Connection
{
    /// <summary>
    /// Static class that preserves the most recent billing data that passes through the data sets.
    /// When enabled via ReadDSTBitFromDevice, the DST bit is determined from the date stored under obiscode 0.9.2,
    /// or from the date set by the user.
    /// </summary>
    public static class DaylightSavingTimeHelper
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("DaylightSavingTimeHelperClass");
        /// <summary>
        /// The cache is process-wide, so every reader shares it until Reset is called.
        /// </summary>
        private static Dictionary<String, String> m_MostRecentBillingData = new Dictionary<string, string> {};
        private static Nullable<bool> m_DST = null;
        public static DateTime DateSetByUser  = DateTime.MinValue;
        private static bool m_ReadDSTBitFromDevice = false;
        private const string DST_KEY_VALUE = "0.9.2";

        public static Nullable<bool> DST
        {
            get { return m_DST; }
            set { m_DST = value; }
        }

        public static void ReadDSTBitFromDevice()
        {
            logger.InfoFormat("ReadDSTBitFromDevice Enabled");
            m_ReadDSTBitFromDevice = true;
        }
        public static void AddOrUpdateValue(string key, string value)
        {
            if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
            {
                lock (m_MostRecentBillingData)
                {
                    if (m_MostRecentBillingData.ContainsKey(key))
                    {
                        logger.DebugFormat("Updateing Value of Key: '{0}' to '{1}'", key, value);
                        m_MostRecentBillingData[key] = value;
                    }
                    else
                    {
                        logger.DebugFormat("Adding Key: '{0}' with value '{1}'", key, value);
                        m_MostRecentBillingData.Add(key, value);
                    }
                }
            }
        }
        static void SetDst()
        {
            // Without a value under 0.9.2, DST keeps its old value; even a user-set date is
            // ignored until that key exists.
            if (m_MostRecentBillingData.ContainsKey(DST_KEY_VALUE))
            {
                try
                {
                    if (DateSetByUser == DateTime.MinValue)
                    {
                        var dateString = UTUtils.SimplifyDateTime(m_MostRecentBillingData[DST_KEY_VALUE]);

                        // Some devices send a leading unknown char in the date value.
                        int pos = 0; if (dateString.Length == 7) pos = 1;
                        var year = int.Parse(dateString.Substring(pos + 0, 2));
                        var month = int.Parse(dateString.Substring(pos + 2, 2));
                        var day = int.Parse(dateString.Substring(pos + 4, 2));
                        // Two-digit years pivot at 73: 72 becomes 2072 and 73 becomes 1973.
                        if (year < 73)
                            year += 2000;
                        else if (year < 100)
                            year += 1900;

                        var dateTime = new DateTime(year, month, day);
                        // IsDaylightSavingTime uses this machine's local time-zone rules, not the
                        // rules where the meter is installed.
                        DST = dateTime.IsDaylightSavingTime();
                        logger.InfoFormat("DST bit set to {0}, based on Obis Code {1}, from value: '{2}'", DST, DST_KEY_VALUE, m_MostRecentBillingData[DST_KEY_VALUE]);
                    }
                    else
                    {
                        DST = (DateSetByUser).IsDaylightSavingTime();
                        logger.InfoFormat("User input: DST bit set to {0}, based on user input value for Obis Code {1}, from value: '{2}'", DST, DST_KEY_VALUE, DateSetByUser.ToString("yyMMdd"));
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("Failed to set DST bit. Exception: {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Note: This method should be called on the static instance (class name) only once between use cases that read billing data
        /// i.e. a dump all data from device is requested
        /// </summary>
        /// <returns>true or false; throws if the date is not available in the billing data</returns>
        public static bool IsDaylightSavingTime()
        {
            bool isDaylightSavingTime = false;
            // Reading DSTBitFromDeviceRead may recompute DST from the cache first.
            if (DSTBitFromDeviceRead.HasValue)
            {
                isDaylightSavingTime = DSTBitFromDeviceRead.Value;
            }
            else
            {
                logger.InfoFormat("Date parameter was not available in the billing data.");
                throw new Exception("Date parameter was not available in the billing data.");
            }
            return isDaylightSavingTime;
        }

        /// <summary>
        /// Resets all the static fields to the initial value
        /// </summary>
        public static void Reset()
        {
            logger.Info("Resetting");
            m_MostRecentBillingData.Clear();
            DST = null;
            // DateSetByUser is not reset, so a user date outlives Reset.
            m_ReadDSTBitFromDevice = false;
        }
        /// <summary>
        /// Reads the DST value determined from the billing data
        /// </summary>
        /// <returns>null if the value is not set yet.</returns>
        public static Nullable<bool> DSTBitFromDeviceRead { get {
            // Without ReadDSTBitFromDevice, this only returns a DST that was set directly.
            if (m_ReadDSTBitFromDevice) 
                SetDst();

	        if (!DST.HasValue)
		        logger.Info("DSTBitFromDeviceRead returned null");
	        else
		        logger.InfoFormat("DSTBitFromDeviceRead returned {0}", DST);	

            return DST; 
        } }
    }
}
