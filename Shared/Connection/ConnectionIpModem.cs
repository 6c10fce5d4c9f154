/*
 * Configures the modem layer for an IP connection from its property table, reading each setting
 * with '+++' as the first argument. It matches ConnectionModem except that the dial target is read
 * from the IPAddress key.
 */
using System.Collections;

namespace Shared.Connection
{
  public class ConnectionIpModem : ConnectionModemBase
  {
    public ConnectionIpModem(Hashtable properties, object thisLock) : base(properties, thisLock)
    {
      Name = "IpModem";
      // Modem specific properties
      PhoneNumber = PropertyString("+++", properties, "IPAddress");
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
      // Unlike the answer strings and ModemInitialisation, this value gets no trailing carriage
      // return.
      DialInitialisation = PropertyString("+++", properties, "DialInitialisation");
      ModemInitialisation = PropertyString("+++", properties, "ModemInitialisation");
      ModemInitialisation += "\r";    // Has to be 'CR' to initialistion modem
    }

  }
}
