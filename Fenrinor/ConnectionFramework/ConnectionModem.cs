/*
 * Configures the shared modem base for a dial-up modem from the properties table. The number comes
 * from PhoneNumber, and the expected modem answers and both initialisation strings come from keys
 * of their own names. "+++" is used for any missing key.
 */
using System.Collections;

namespace Fenrinor.ConnectionFramework
{
    public class ConnectionModem : ConnectionModemBase
    {
        public ConnectionModem(Hashtable properties, object thisLock) : base(properties, thisLock)
        {
            Name = "Modem";

            PhoneNumber = PropertyString("+++", properties, "PhoneNumber");

            // The answers and ModemInitialisation end in a carriage return once read; PhoneNumber
            // and DialInitialisation are kept exactly as given.
            AnswerNoCarrier = PropertyString("+++", properties, "AnswerNoCarrier");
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
    }
}
