/*
 * Configures the shared modem base for an IP modem from the properties table, using "+++" for any
 * missing key. The IPAddress property fills PhoneNumber, the same slot ConnectionModem fills from
 * its PhoneNumber property.
 */
using System.Collections;

namespace Fenrinor.ConnectionFramework
{
    /// <summary>
    /// Summary description for ConnectionIpModem.
    /// </summary>
    public class ConnectionIpModem : ConnectionModemBase
    {
        #region CONSTRUCTORS & DESTRUCTORS

        public ConnectionIpModem(Hashtable properties, object thisLock) : base(properties, thisLock)
        {
            Name = "IpModem";

            // IP Address
            PhoneNumber = PropertyString("+++", properties, "IPAddress");

            AnswerNoCarrier = PropertyString("+++", properties, "AnswerNoCarrier");
            // The expected answers and ModemInitialisation get a trailing carriage return, so a
            // missing key becomes "+++\r"; the address and DialInitialisation are kept exactly as
            // given.
            AnswerNoCarrier += "\r";

            AnswerBusy = PropertyString("+++", properties, "AnswerBusy");
            AnswerBusy += "\r";

            //CONNECT 1200/ARQ
            AnswerConnected = PropertyString("+++", properties, "AnswerConnected");
            AnswerConnected += "\r";

            AnswerError = PropertyString("+++", properties, "AnswerError");
            AnswerError += "\r";

            AnswerReady = PropertyString("+++", properties, "AnswerReady");
            AnswerReady += "\r";

            DialInitialisation = PropertyString("+++", properties, "DialInitialisation");
            ModemInitialisation = PropertyString("+++", properties, "ModemInitialisation");
            ModemInitialisation += "\r";
        }

        #endregion
    }
}
