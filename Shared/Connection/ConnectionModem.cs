/*
 * Configures the dial-up modem layer from its property table, reading the number to dial from the
 * PhoneNumber key. Each setting is read with '+++' as the first argument, and each answer string
 * and the modem initialisation string gets a trailing carriage return.
 */
using System.Collections;

namespace Shared.Connection
{
  public class ConnectionModem : ConnectionModemBase
  {
    public ConnectionModem(Hashtable properties, object thisLock)
      : base(properties, thisLock)
    {
      Name = "Modem";
      // Modem specific properties
      PhoneNumber = PropertyString("+++", properties, "PhoneNumber");
      AnswerNoCarrier = PropertyString("+++", properties, "AnswerNoCarrier");
      AnswerNoCarrier += "\r";
      AnswerBusy = PropertyString("+++", properties, "AnswerBusy");
      AnswerBusy += "\r";
      AnswerConnected = PropertyString("+++", properties, "AnswerConnected");
      AnswerConnected += "\r";
      AnswerError = PropertyString("+++", properties, "AnswerError");
      AnswerError += "\r";
      AnswerReady = PropertyString("+++", properties, "AnswerReady");
      AnswerReady += "\r";
      // No carriage return is appended here, unlike the strings read before and after it.
      DialInitialisation = PropertyString("+++", properties, "DialInitialisation");
      ModemInitialisation = PropertyString("+++", properties, "ModemInitialisation");
      ModemInitialisation += "\r";    // Has to be 'CR' to initialistion modem
    }
  }
}
