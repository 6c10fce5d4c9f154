using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Shared.Business.Reports;
using Shared.Infra;
using Shared.Infra.Exceptions;
using Shared.Infra.SessionFile;
using static Shared.Infra.UTEnums;
using log4net;

namespace Shared.Connection
{
  /// <summary>
  /// File Connection type.
  /// </summary>
  public class ConnectionFile : Connection
  {
    ///General logger 
    private static readonly ILog Logger = LogManager.GetLogger( "FILE" );

    /// <summary>
    /// Lock object shared with the caller, so the connections built with the same object serialise
    /// their Close and Write calls against each other.
    /// </summary>
    readonly object m_ThisLock;
    /// <summary>
    /// Written by WriteText and WriteBytes under the lock and read later by DoExecute on the state
    /// thread; DoExecute, GetSelectedAction and SetSelectedAction fail if nothing was written
    /// before.
    /// </summary>
    private ActionInformation m_CurrentAction;
    private readonly string m_FileLocation;
    /// <summary>
    /// Set by a failed DoConnect and reported when FaultOpen is fired, so it must be filled before
    /// Failure is fired.
    /// </summary>
    private string m_ErrorInfo;
    private RepMeterFile m_MeterFile;
    private readonly string m_WakeupCommand;
    private readonly string m_IdentifyCommandStart;
    private readonly string m_IdentifyCommandEnd;
    private readonly string m_BreakCommand;
    private readonly string m_BillingDataCommand;
    private readonly string m_StartCommunicationCommand;
    private readonly string m_PasswordCommand;
    private readonly string m_ReadLoggerCommand;
    private readonly string m_ReadCommand;
    private readonly string m_WriteCommand;
    private readonly string m_BillingDataReply;
    private readonly string m_StartCommunicationReply;
    private readonly string m_ErrorReply;
    private readonly string m_ReadReply;
    private readonly string m_AckReply;
    /// <summary>
    /// Constructor method.
    /// </summary>
    /// <param name="properties">Hastable containing all additional information.</param>
    /// <param name="thisLock">The object on which a lock is acquired.</param>
    public ConnectionFile( Hashtable properties, object thisLock )
      : base( properties )
    {
      m_ThisLock = thisLock;
      Name = PropertyString( "FILE", properties, "Name" );
      m_FileLocation = PropertyString( "", properties, "FileLocation" );
      m_ErrorInfo = "";

      // Incoming request texts are compared exactly with these strings, so a single changed
      // character makes the request unrecognised and DoExecute fires ExecuteFailure.
      m_WakeupCommand = string.Format( "1{0}{1}", '\r', '\n' );
      m_IdentifyCommandStart = "/?";
      m_IdentifyCommandEnd = string.Format("!{0}{1}", '\r', '\n' );
      m_BreakCommand = string.Format("{0}B0{1}q", (char)SpecialCharacters.SOH, (char)SpecialCharacters.ETX );
      m_BillingDataCommand = string.Format("{0}050{1}{2}", (char)SpecialCharacters.ACK, '\r', '\n' );
      m_StartCommunicationCommand = string.Format("{0}051{1}{2}", (char)SpecialCharacters.ACK, '\r', '\n' );
      m_PasswordCommand = string.Format("{0}P1{1}", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX );
      m_ReadLoggerCommand = string.Format("{0}R6{1}", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX );
      m_ReadCommand = string.Format("{0}R5{1}", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX );
      m_WriteCommand = string.Format("{0}W5{1}", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX );

      m_BillingDataReply = string.Format("!{0}{1}", '\r', '\n' );
      // Reply to the start-communication request; the password in it and the trailing check
      // character are sent as fixed text, not computed.
      m_StartCommunicationReply = string.Format("{0}P0{1}(00000000){2}`", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX, (char)SpecialCharacters.ETX );
      m_ErrorReply = string.Format( "{0}(ERROR){1}Z", (char)SpecialCharacters.STX, (char)SpecialCharacters.ETX );
      // Read reply template: STX, code, (value*unit), ETX; the check character is appended after
      // formatting.
      m_ReadReply = "{0}{1}({2}*{3}){4}";
      m_AckReply = ( (char)SpecialCharacters.ACK ).ToString( CultureInfo.InvariantCulture );

      // The state machine is started before it is handed to the base class, so events fired from
      // here on reach a running machine.
      Connection_SS.ConnectionSS connectionSS = new Connection_SS.ConnectionSS( this, false );
      connectionSS.setDebugLog( LogWriter );
      connectionSS.start();

      SetStateMachine(connectionSS);
    }

    #region Public methods

    /// <summary>
    /// Open the Connection.
    /// Open the FILE.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_CONNECT State.</para>
    /// </summary>
    public override void Open()
    {
      fire((int)ConnectionEvent.Open);
    }

    
    /// <summary>
    /// Closes the FILE Connection
    /// </summary>
    public override void Close()
    {
      lock ( m_ThisLock )
      {
        fire( (int)ConnectionEvent.Close );
      }
    }

    /// <summary>
    /// Sends specified text to the connected device or modem.
    /// </summary>
    /// <param name="sContent">Data to send in text format.</param>
    public override void WriteText( string sContent )
    {
      lock ( m_ThisLock )
      {
        m_CurrentAction = new ActionInformation( Connection_SS.FSMMessages.Action.Write, sContent );
        fire( (int)ConnectionEvent.Execute );
      }
    }
    
    /// <summary>
    /// Sends specified bytes to the connected device or modem.
    /// </summary>
    /// <param name="baContent">Data to send in raw format.</param>
    public override void WriteBytes( byte[] baContent )
    {
      lock ( m_ThisLock )
      {
        m_CurrentAction = new ActionInformation( Connection_SS.FSMMessages.Action.Write, baContent );
        fire( (int)ConnectionEvent.Execute );
      }
    }
    #endregion
    #region Public abstract methods

    /// <summary>
    /// Open the FILE.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_CONNECT State.</para>
    /// </summary>
    public override void DoConnect()
    {
      try
      {
        // The session file is validated against the XSD at load; every reply below reads from this
        // object, so requests after a failed load fail in DoExecute.
        m_MeterFile = UTSerializer.Load(m_FileLocation, typeof (RepMeterFile), GlobalSettings.XsdLocation) as RepMeterFile;

        //fire success
        fire((int)ConnectionEvent.Success);
        // Success is fired before the status change, so listeners see Connected only after the
        // state machine has moved on.
        OnStatusChanged(Status.Connected);
      }
      catch (XsdValidationFailedException ex)
      {
        m_ErrorInfo = string.Format("Could not validate XSD '{0}' on file '{1}'", GlobalSettings.XsdLocation, m_FileLocation);
        Logger.Error(m_ErrorInfo, ex);
        fire((int)ConnectionEvent.Failure);
      }
      catch (Exception ex)
      {
        m_ErrorInfo = string.Format("Could not open file '{0}'", m_FileLocation);
        Logger.Error(m_ErrorInfo, ex);
        fire( (int)ConnectionEvent.Failure );
      }
    }

    public override void DisableModbus()
    {
      //Method body is intentionally left empty.
    }

    /// <summary>
    /// Close all FILE handles.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_DISCONNECT State.</para>
    /// </summary>
    public override void DoDisconnect()
    {
      try
      {
        // Dropping the loaded file means requests after a disconnect fail until DoConnect loads it
        // again.
        m_MeterFile = null;
        fire((int)ConnectionEvent.DisconnectSuccess);
        OnStatusChanged(Status.Disconnected);
      }
      catch
      {
        loggerCtx.Error("Error while disconnecting in ConnectionFile");
      }
    }
    /// <summary>
    /// Method used to initialize keep alive settings of the Connection.
    /// </summary>
    /// <para>Should only be implemented on TelnetConnection subclass.</para>
    public override void InitializeKeepAlive()
    {
      //This method is intentionally left blank.
    }
    /// <summary>
    /// Method used to write keep alive text to a Telnet Connection.
    /// </summary>
    /// <para>Should only be implemented on TelnetConnection subclass.</para>
    public override void DoKeepAlive()
    {
      loggerCtx.Error("The method DoKeepAlive() in ConnectionFile should not be invoked.");
    }
    /// <summary>
    /// Write data to the FILE.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_EXECUTE State.</para>
    /// </summary>
    public override void DoExecute( object p )
    {
      Connection_SS.FSMMessages.Action actionCurrent = m_CurrentAction.Action;
      switch ( actionCurrent )
      {
        case Connection_SS.FSMMessages.Action.Write:
          try
          {
            // Throws for an unknown request, which ends in ExecuteFailure with no reply sent to
            // the reader.
            WriteCommand writeCommand = GetCommandFromAction(m_CurrentAction.Text);
            HandleCommand(writeCommand, m_CurrentAction.Text);

            fire((int)ConnectionEvent.ExecuteSuccess);
          }
          catch (Exception ex)
          {
            fire((int)ConnectionEvent.ExecuteFailure);
            loggerCtx.Error("Major error occured in DoExecute() in ConnectionFile", ex);
          }
          break;
        default:
          // Only Write actions exist for this connection; any other action set through
          // SetSelectedAction ends here.
          throw new Exception("The action is not support yet.");
      }
    }

    private void HandleCommand(WriteCommand writeCommand, string command)
    {
      switch (writeCommand)
      {
        case WriteCommand.Identify:
          // The stored identification line keeps line ends as the markers [CR] and [LF]; they are
          // turned back into real characters here.
          OnDataReceived(new DataReceivedEventArgs(m_MeterFile.RepMeter.IdentificationLine.Replace("[CR]", "\r").Replace("[LF]", "\n")));
          break;
        case WriteCommand.BillingData:
          SendBillingData();
          break;
        case WriteCommand.StartCommunication:
          OnDataReceived(new DataReceivedEventArgs(m_StartCommunicationReply));
          break;
        case WriteCommand.Password:
          OnDataReceived(new DataReceivedEventArgs(m_AckReply));
          break;
        case WriteCommand.Read:
          ReadValue(command);
          break;
        case WriteCommand.Write:
          WriteValue(command);
          break;
        case WriteCommand.ReadLogger:
          // Logger reads always get the error reply, whatever the stored file holds.
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          //This command is not supported.
          break;
        // Wake-up and break are accepted with no reply at all.
        case WriteCommand.Wakeup:
        case WriteCommand.Break:
          break;
        default:
          throw new ArgumentOutOfRangeException("writeCommand");
      }
    }

    /// <summary>
    /// Each failure path has already sent the error reply before returning, so only a full success
    /// falls through to the ACK, and the reader always gets exactly one reply.
    /// </summary>
    private void WriteValue(string command)
    {
      try
      {
        string valueCode;
        string valueValue;

        //Try to parse the command
        if(!ParseWriteCommand(command, out valueCode, out valueValue))
          return;

        // The changed file is saved at once, so a value written is kept in the session file on
        // disk and seen by later reads even after a reconnect.
        try
        {
          //Translate the value received into a string
          valueValue = MeterObjectEnumerations.TranslateToValue(valueCode, valueValue);
          //Try to change the session file
          m_MeterFile = SessionFileHandler.WriteValue(valueCode, valueValue, m_MeterFile);
          //Try to write the session file
          UTSerializer.Save(m_FileLocation, m_MeterFile);
        }
        catch(Exception ex)
        {
          Logger.Error(string.Format("Could not write value for code '{0}'", valueCode), ex);
          //Write an error to the meter
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          return;
        }
      }
      catch (Exception ex)
      {
        Logger.Error(string.Format("Failed to write value for command '{0}'", ISO1155.StringReadable(command)), ex);
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return;
      }

      //When everything is OK -> send ACK
      OnDataReceived(new DataReceivedEventArgs(m_AckReply));
    }

    private bool ParseWriteCommand(string command, out string code, out string value)
    {
      //Initialize the output variables
      code = string.Empty;
      value = string.Empty;

      // Expects SOH W5 STX code(value)(...) ETX plus one check character; the check character is
      // matched but not verified. The greedy groups take the longest match, so brackets inside the
      // value shift where code and value split.
      var regex = new Regex(string.Format("^{0}W5{1}(?<Code>.*)\\((?<Value>.*)\\)\\(.*\\){2}.{{1}}", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX, (char)SpecialCharacters.ETX));
      Match match = regex.Match(command);

      //Check if the regex can be used
      if (!match.Success)
      {
        Logger.Warn(string.Format("The command '{0}' could not be parsed", ISO1155.StringReadable(command)));
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }

      // A group outside any repeat captures at most once, so after a match this count is always 1.
      if (match.Groups["Code"].Captures.Count != 1)
      {
        Logger.Warn(string.Format("The command '{0}' did not contain a valid code", ISO1155.StringReadable(command)));
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      code = match.Groups["Code"].Captures[0].Value;

      if (match.Groups["Value"].Captures.Count != 1)
      {
        Logger.Warn(string.Format("The command '{0}' did not contain a valid value", ISO1155.StringReadable(command)));
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      value = match.Groups["Value"].Captures[0].Value;

      return true;
    }

    /// <summary>
    /// Values are looked up by code only; both bracket parts of the read request are ignored.
    /// </summary>
    private void ReadValue(string command)
    {
      string valueUnit;
      string valueValue;

      //Try to read the command
      string valueCode;
      if (!ParseReadCommand(command, out valueCode))
        return;

      try
      {
        valueValue = SessionFileHandler.ReadValue(valueCode, m_MeterFile, out valueUnit);
      }
      catch(Exception ex)
      {
        Logger.Error(string.Format("Could not get value or unit for code '{0}'", valueCode), ex);
        //Write an error to the meter
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return;
      }

      // Example: code 1.8.0, value 123, unit kWh gives STX "1.8.0(123*kWh)" ETX.
      string reply = string.Format(m_ReadReply, (char)SpecialCharacters.STX, valueCode, valueValue, valueUnit, (char)SpecialCharacters.ETX);

      //Calculate the BCC
      int checksum = ISO1155.StringBCC(reply);
      OnDataReceived(new DataReceivedEventArgs(reply + ((char)checksum).ToString()));
    }

    private bool ParseReadCommand(string command, out string code )
    {
      //Initialize the output variable
      code = string.Empty;

      try
      {
        // Same shape as the write request with R5; the first bracket part is matched but not
        // captured.
        var regex = new Regex(string.Format("^{0}R5{1}(?<Code>.*)\\(.*\\)\\(.*\\){2}.{{1}}", (char)SpecialCharacters.SOH, (char)SpecialCharacters.STX, (char)SpecialCharacters.ETX));
        Match match = regex.Match(command);

        //Check if the regex can be used
        if (!match.Success)
        {
          Logger.Warn(string.Format("The command '{0}' could not be parsed", ISO1155.StringReadable(command)));
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          return false;
        }

        if (match.Groups["Code"].Captures.Count != 1)
        {
          Logger.Warn(string.Format("The command '{0}' did not contain a valid code", ISO1155.StringReadable(command)));
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          return false;
        }
        code = match.Groups["Code"].Captures[0].Value;
      }
      catch(Exception ex)
      {
        Logger.Error(string.Format("Could not read value for command '{0}'", ISO1155.StringReadable(command)), ex);
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reply layout: STX, the meter object, then one line per readout value (with its access date
    /// in a third bracket when present), then the closing line and ETX, and last the check
    /// character over all of that.
    /// </summary>
    private void SendBillingData()
    {
      string reply = ((char)SpecialCharacters.STX).ToString(CultureInfo.InvariantCulture);
      if (!string.IsNullOrEmpty(m_MeterFile.RepMeter.MeterObjectCode))
      {
        reply += string.Format("{0}({1}){2}{3}", m_MeterFile.RepMeter.MeterObjectCode, m_MeterFile.RepMeter.MeterObjectValue, '\r', '\n');
      }
      foreach(RepArchiveDataReadoutMeterObjectValue moValue in m_MeterFile.DataReadOut.MeterObjectValues)
      {
        reply += string.Format("{0}({1})", moValue.Code, moValue.Value);
        if (!string.IsNullOrEmpty(moValue.AccessDate))
        {
          reply += string.Format("({0})", moValue.AccessDate);
        }
        reply += '\r'.ToString(CultureInfo.InvariantCulture) + '\n'.ToString(CultureInfo.InvariantCulture);
      }
      reply += m_BillingDataReply + (char)SpecialCharacters.ETX;

      //Calculate the BCC
      int checksum = ISO1155.StringBCC(reply);
      OnDataReceived(new DataReceivedEventArgs(reply + ((char)checksum).ToString()));
    }

    /// <summary>
    /// Order matters: exact matches are tried first, then prefixes; the logger prefix R6 must be
    /// tried before the plain read prefix R5.
    /// </summary>
    private WriteCommand GetCommandFromAction(string commandText)
    {
      if( commandText == m_WakeupCommand )
        return WriteCommand.Wakeup;
      if (commandText.StartsWith(m_IdentifyCommandStart) && commandText.EndsWith(m_IdentifyCommandEnd))
        return WriteCommand.Identify;
      if (commandText == m_BreakCommand)
        return WriteCommand.Break;
      if (commandText == m_BillingDataCommand)
        return WriteCommand.BillingData;
      if (commandText == m_StartCommunicationCommand)
        return WriteCommand.StartCommunication;
      if (commandText.StartsWith(m_PasswordCommand))
        return WriteCommand.Password;
      if (commandText.StartsWith(m_ReadLoggerCommand))
        return WriteCommand.ReadLogger;
      if (commandText.StartsWith(m_ReadCommand))
        return WriteCommand.Read;
      if (commandText.StartsWith(m_WriteCommand))
        return WriteCommand.Write;

      throw new ArgumentOutOfRangeException(string.Format("command '{0}' is not supported", commandText));
    }

    public override void DoReconnect()
    {
      // A file has nothing to reconnect to, so a reconnect request is always reported as an error.
      OnErrorOccurred(new Shared.Infra.ErrorEventArgs(ErrorCode.FileSimulator, null));
    }

    /// <summary>
    /// Method used to initialize the Connection on the CurrentThreadId state thread.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_INITIALIZE State.</para>
    /// </summary>
    public override void DoInitialize()
    {
      //Method body is intentionally left empty.
    }

    /// <summary>
    /// A event caused by a state transition.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_FIRE_EVENT State.</para>
    /// </summary>
    /// <param name="p"></param>
    public override void DoFireEvent( int p )
    {
      switch ( p )
      {
          // Success and Close need no action here; any event not listed throws.
          case (int)ConnectionEvent.Success:
          case (int)ConnectionEvent.Close:
          break;
        ///State transition 10
        case (int)ConnectionEvent.FaultOpen:
          Logger.InfoFormat("DoFireEvent FailureOpen. Error Info: {0}", m_ErrorInfo);
          OnErrorOccurred( new Shared.Infra.ErrorEventArgs( ErrorCode.FileSimulatorConnection, m_ErrorInfo ) );
          break;
        default:
          throw new ArgumentException( "The event is not implemented." );
      }

    }

    public override Connection_SS.FSMMessages.Action GetSelectedAction()
    {
      return m_CurrentAction.Action;
    }

    public override void SetSelectedAction(Connection_SS.FSMMessages.Action action)
    {
      m_CurrentAction.Action = action;
    }

    protected override int GetMaxCommunicationRetries()
    {
      // One try for each; a file gives no gain from repeating a failed step.
      return 1;
    }

    protected override int GetMaxReconnectionRetries()
    {
      return 1;
    }

    #endregion

  }
}
