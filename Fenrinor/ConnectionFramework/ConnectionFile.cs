/*
 * Answers meter protocol commands from a session file. DoConnect loads the file into m_MeterFile
 * and validates it against an XSD. Each text given to WriteText is classified by
 * GetCommandFromAction and answered through OnDataReceived with a reply built from that model.
 * Client-thread calls store the pending action in m_CurrentAction under the shared lock and then
 * fire a state-machine event. The state machine calls the Do* methods, and these report their
 * outcome by firing further events. Write commands change the loaded model and save it back to the
 * same path, and read and billing replies end with a check character from StringBCC.
 */
namespace Fenrinor.ConnectionFramework
{
  using System;
  using System.Collections;
  using System.Globalization;
  using System.Text.RegularExpressions;

  using log4net;

  using Fenrinor.Infra;
  using Fenrinor.Infra.Exceptions;
  using Fenrinor.Infra.SessionFile;
  using Fenrinor.Business.Reports.DataModel;

	// Current action and thislock are separately for usage in fsm-thread and client-thread

  public class ConnectionFile : Connection
  {
    private static readonly ILog Logger        = LogManager.GetLogger("FILE");

    /// <summary>
    /// The constructor replaces this default with the caller's lock object, so client calls here
    /// are serialized with any other code that locks the same object.
    /// </summary>
    private readonly Object      m_ThisLock    = new object();

    /// <summary>
    /// Set by WriteText or WriteBytes before they fire event 4, then read on the state-machine side
    /// by DoExecute and the action accessors; it is null until the first write.
    /// </summary>
    private ActionInformation    m_CurrentAction;
    private readonly string      m_FileLocation;
    /// <summary>
    /// Filled only when DoConnect fails, and passed on as error 301 when DoFireEvent receives event
    /// 10.
    /// </summary>
    private string m_ErrorInfo               = "";

    private const string         XsdLocation   = @"ReportGenerator\FenrinorSession.xsd";
    
    private RepMeterFile         m_MeterFile;

    /// <summary>
    /// Matched exactly, so trailing characters make it unsupported.
    /// </summary>
    private readonly string      m_WakeupCommand            = string.Format("1{0}{1}", '\r', '\n');
    /// <summary>
    /// Identify is recognised by prefix and suffix only, so any text between "/?" and "!\r\n" is
    /// accepted.
    /// </summary>
    private readonly string      m_IdentifyCommandStart     = "/?";
    private readonly string      m_IdentifyCommandEnd       = string.Format("!{0}{1}", '\r', '\n');
    private readonly string      m_BreakCommand             = string.Format("{0}B0{1}q", (char)1, (char)3);
    private readonly string      m_BillingDataCommand       = string.Format("{0}050{1}{2}", (char)6, '\r', '\n');
    private readonly string      m_StartCommunicationCommand= string.Format("{0}051{1}{2}", (char)6, '\r', '\n');
    /// <summary>
    /// Password, ReadLogger, Read and Write carry a payload after this header, so they are matched
    /// with StartsWith; the other commands must match exactly.
    /// </summary>
    private readonly string      m_PasswordCommand          = string.Format("{0}P1{1}", (char)1, (char)2);
    private readonly string      m_ReadLoggerCommand        = string.Format("{0}R6{1}", (char)1, (char)2);
    private readonly string      m_ReadCommand              = string.Format("{0}R5{1}", (char)1, (char)2);
    private readonly string      m_WriteCommand             = string.Format("{0}W5{1}", (char)1, (char)2);
    private readonly string      m_BillingDataReply         = string.Format("!{0}{1}", '\r', '\n');
    /// <summary>
    /// Fixed reply to StartCommunication; it does not depend on the loaded file.
    /// </summary>
    private readonly string      m_StartCommunicationReply  = string.Format("{0}P0{1}(00000000){2}`", (char)1, (char)2, (char)3);
    private readonly string      m_ErrorReply               = "\x2(ERROR)\x3Z";

    /// <summary>
    /// Format template: {0} is the code, {1} the value and {2} the unit; ReadValue appends the
    /// check character.
    /// </summary>
    private readonly string      m_ReadReply                = "\x2{0}({1}*{2})\x3";
    private readonly string      m_AckReply                 = ((char)6).ToString(System.Globalization.CultureInfo.InvariantCulture);


    /// <summary>
    /// Name defaults to "FILE" and FileLocation to an empty string. The state machine is started
    /// with this object as its host before SetStateMachine registers it.
    /// </summary>
    public ConnectionFile(Hashtable properties, object thisLock) : base(properties)
    {
      m_ThisLock = thisLock;

      this.Name = PropertyString(   "FILE", properties, "Name");
      m_FileLocation = PropertyString("", properties, "FileLocation");

      Connection_SS.ConnectionSS tFSM = new Connection_SS.ConnectionSS(this, false) ;
      tFSM.setDebugLog(this.LogWriter) ;
      tFSM.start() ;
      
      this.SetStateMachine(tFSM) ;
    }

    public override void Open()
    {
      // Only fires event 0; the file is not read here but in DoConnect, which answers with event 1
      // on success or 2 on failure.
      this.fire(0) ;
    }

    public override void Close()
    {
      lock (m_ThisLock)
      {
        this.fire(3);
      }
    }

    public override void WriteText(string sContent)
    {
      lock (m_ThisLock)
      {
        // The action must be stored before fire(4) so that DoExecute, reached through the state
        // machine, sees this content.
        m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, sContent);
        this.fire(4);
      }
    }

    public override void WriteBytes(byte[] baContent)
    {
      lock (m_ThisLock)
      {
        m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, baContent);
        this.fire(4);
      }
    }

    public override void DoConnect()
    {
      try
      {
        // Load validates against XsdLocation; the as-cast yields null for another type, and later
        // handlers would then throw inside DoExecute's catch.
        m_MeterFile   = UTSerializer.Load(m_FileLocation, typeof(RepMeterFile), XsdLocation) as RepMeterFile;
        this.fire(1); //success

        OnStatusChanged(UTEnums.Status.CONNECTED);
      }
      catch (XsdValidationFailedException exception)
      {
        // XSD failures get their own message; both messages stay in m_ErrorInfo for
        // DoFireEvent(10).
        m_ErrorInfo = string.Format("Could not validate XSD '{0}' on file '{1}'", XsdLocation, m_FileLocation);
        Logger.Error(m_ErrorInfo, exception);
        this.fire(2); //failure
      }
      catch (Exception exception)
      {
        m_ErrorInfo = string.Format("Could not open file '{0}'", m_FileLocation);
        Logger.Error(m_ErrorInfo, exception);
        this.fire(2); //failure
      }
    }
    public override void DisableModbus()
    { }

    public override void DoDisconnect()
    {
      try
      {
        // Every write is already saved in WriteValue, so dropping the model here loses no changes.
        m_MeterFile = null;
        this.fire(13);

        OnStatusChanged(UTEnums.Status.DISCONNECTED);
      }
      catch
      {
        loggerCtx.Error("Error while disconnecting in ConnectionFile");
      }
    }

    public override void InitializeKeepAlive()
    { }

    public override void DoKeepAlive()
    {
      loggerCtx.Error("The method DoKeepAlive() in ConnectionFile should not be invoked.");
    }

    public override void DoExecute(Object p)
    {
      Connection_SS.FSMMessages.Action action_enum=m_CurrentAction.Action;
      if (action_enum == Connection_SS.FSMMessages.Action.Write)
      {
        try
        {
          // Unknown text makes GetCommandFromAction throw ArgumentOutOfRangeException. The catch
          // below turns this into event 6 without sending any reply.
          WriteCommand writeCommand = GetCommandFromAction(m_CurrentAction.Text);
          HandleCommand(writeCommand, m_CurrentAction.Text);
          // Replies were already raised synchronously by HandleCommand, so listeners get the data
          // before the state machine sees event 8.
          this.fire(8); //ok
        }
        catch (Exception exc)
        {
          this.fire(6); //timeout
          loggerCtx.Error("Major error occured in DoExecute() in ConnectionFile", exc);
        }
      }
      else
      {
        throw new Exception("The action is not support yet.");
      }
    }

    private void HandleCommand(WriteCommand writeCommand, string command)
    {
      switch (writeCommand)
      {
        case WriteCommand.Identify:
          // The stored identification line keeps line endings as [CR]/[LF] placeholders, which are
          // turned into real characters here.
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
          // Logger reads are not served from the file; the error reply is always sent.
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          break;
        case WriteCommand.Wakeup:
        // Wakeup and Break produce no reply, but DoExecute still fires event 8 for them.
        case WriteCommand.Break:
          // intentionally unhandled
          break;
        default:
          throw new ArgumentOutOfRangeException("writeCommand");
      }
    }

    /// <summary>
    /// Sends exactly one reply: the ack on success, or the error reply from either catch. When
    /// parsing fails, ParseWriteCommand has already sent the error, so the method just returns.
    /// </summary>
    private void WriteValue(string command)
    {
      try
      {
        string code, value;
        if (!ParseWriteCommand(command, out code, out value))
        {
          return;
        }

        try
        {
          // The value is translated through the enumerations first. WriteValue returns the model
          // that replaces m_MeterFile, and the whole file is rewritten on each write.
          value = MeterObjectEnumerations.TranslateToValue(code, value);
          m_MeterFile = SessionFileHandler.WriteValue(code, value, m_MeterFile);
          UTSerializer.Save(m_FileLocation, m_MeterFile);
        }
        catch (Exception exception)
        {
          Logger.Error(string.Format("Could not write value for code '{0}'", code), exception);
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          return;
        }
      }
      catch (Exception exception)
      {
        Logger.Error(string.Format("Failed to write value for command '{0}'", command.StringReadable()), exception);
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return;
      }
      OnDataReceived(new DataReceivedEventArgs(m_AckReply));
    }

    private bool ParseWriteCommand(string command, out string code, out string value)
    {
      code = string.Empty;
      value = string.Empty;

      // For "\x01W5\x02" + "1.8.0(42)()" + "\x03" + "X", Code is "1.8.0" and Value is "42". The
      // last parenthesized group is required but ignored, and the single character after ETX is
      // consumed but not checked. Because there is no end anchor, any text after that character is
      // also ignored.
      Regex regex = new Regex("^" + (char) 1 + "W5" + (char) 2 + "(?<Code>.*)\\((?<Value>.*)\\)\\(.*\\)" + (char) 3 +
                              ".{1}");
      Match match = regex.Match(command);
      if (!match.Success)
      {
        Logger.Warn(string.Format("The command '{0}' could not be parsed", command.StringReadable()));
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      if (match.Groups["Code"].Captures.Count != 1)
      {
        Logger.Warn(string.Format("The command '{0}' did not contain a valid code", command.StringReadable()));
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      code = match.Groups["Code"].Captures[0].Value;

      if (match.Groups["Value"].Captures.Count != 1)
      {
        Logger.Warn(string.Format("The command '{0}' did not contain a valid value", command.StringReadable()));
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      value = match.Groups["Value"].Captures[0].Value;
      return true;
    }

    private void ReadValue(string command)
    {
      string value;
      string code;
      string unit;

      if (!ParseReadCommand(command, out code))
      {
        return;
      }

      try
      {
        // The unit comes back as an out parameter together with the value; any failure here, such
        // as an unknown code, gives the error reply.
        value = SessionFileHandler.ReadValue(code, m_MeterFile, out unit);
      }
      catch (Exception exception)
      {
        Logger.Error(string.Format("Could not get value or unit for code '{0}'", code), exception);
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return;
      }

      // For code "1.8.0", value "42" and unit "kWh", this gives "\x02" + "1.8.0(42*kWh)" + "\x03",
      // followed by the StringBCC character.
      string response = string.Format(m_ReadReply, code, value, unit);
      int bcc = response.StringBCC();
      OnDataReceived(new DataReceivedEventArgs(response + ((char) bcc)));

    }

    private bool ParseReadCommand(string command, out string code)
    {
      code = string.Empty;
      try
      {
        // Same shape as the write pattern, but only the code is captured; both parenthesized
        // groups must be present for a match.
        Regex regex = new Regex("^" + (char) 1 + "R5" + (char) 2 + "(?<Code>.*)\\(.*\\)\\(.*\\)" + (char) 3 + ".{1}");
        Match match = regex.Match(command);
        if (!match.Success)
        {
          Logger.Warn(string.Format("The command '{0}' could not be parsed", command.StringReadable()));
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          return false;
        }
        if (match.Groups["Code"].Captures.Count != 1)
        {
          Logger.Warn(string.Format("The command '{0}' did not contain a valid code", command.StringReadable()));
          OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
          return false;
        }
        code = match.Groups["Code"].Captures[0].Value;
      }
      catch (Exception exception)
      {
        Logger.Error(string.Format("Could not read value for command '{0}'", command.StringReadable()), exception);
        OnDataReceived(new DataReceivedEventArgs(m_ErrorReply));
        return false;
      }
      return true;
    }

    private void SendBillingData()
    {
      // The block is built as STX, then the meter's own code(value) with no line break after it,
      // then one line per readout value. Each such line is code(value), plus (date) when
      // AccessDate is non-empty, ended by CRLF. Then "!\r\n", ETX and the check character follow.
      string response = ((char)2).ToString(System.Globalization.CultureInfo.InvariantCulture);
      response += string.Format("{0}({1})", m_MeterFile.RepMeter.MeterObjectCode, m_MeterFile.RepMeter.MeterObjectValue);
      foreach (RepArchiveDataReadoutMeterObjectValue meterObjectValue in m_MeterFile.DataReadOut.MeterObjectValues)
      {
        response += string.Format("{0}({1})", meterObjectValue.Code, meterObjectValue.Value);
        if (!string.IsNullOrEmpty(meterObjectValue.AccessDate))
        {
          response += string.Format("({0})", meterObjectValue.AccessDate);
        }
        response += '\r'.ToString(System.Globalization.CultureInfo.InvariantCulture) + '\n'.ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      response += m_BillingDataReply + (char)3;
      int bcc = response.StringBCC();
      OnDataReceived(new DataReceivedEventArgs(response + ((char)bcc)));
    }

    /// <summary>
    /// The exact matches come first. The four prefix headers differ in their letter and digit, so
    /// no prefix shadows another. Text that matches nothing throws, and DoExecute turns that into
    /// event 6.
    /// </summary>
    private WriteCommand GetCommandFromAction(string commandText)
    {
      if (commandText == m_WakeupCommand)
      {
        return WriteCommand.Wakeup;
      }
      if (commandText.StartsWith(m_IdentifyCommandStart) && commandText.EndsWith(m_IdentifyCommandEnd))
      {
        return WriteCommand.Identify;
      }
      if (commandText == m_BreakCommand)
      {
        return WriteCommand.Break;
      }
      if (commandText == m_BillingDataCommand)
      {
        return WriteCommand.BillingData;
      }
      if (commandText == m_StartCommunicationCommand)
      {
        return WriteCommand.StartCommunication;
      }
      if (commandText.StartsWith(m_PasswordCommand))
      {
        return WriteCommand.Password;
      }
      if (commandText.StartsWith(m_ReadLoggerCommand))
      {
        return WriteCommand.ReadLogger;
      }
      if (commandText.StartsWith(m_ReadCommand))
      {
        return WriteCommand.Read;
      }
      if (commandText.StartsWith(m_WriteCommand))
      {
        return WriteCommand.Write;
      }
      throw new ArgumentOutOfRangeException(string.Format("command '{0}' is not supported", commandText));
    }

    public override void DoReconnect()
    {
      // No reopen is attempted; the failure is only reported as error 303.
      OnErrorOccurred(new ErrorEventArgs(303)) ;
    }

    public override void DoInitialize()
    { }

    /// <summary>
    /// Events 1 and 3 are ignored, and event 10 reports the stored open failure. Any other event
    /// throws ArgumentException back into the state machine.
    /// </summary>
    public override void DoFireEvent(int p)
    {
      switch (p)
      {
        case 1:
        case 3:
          // do nothing with these
          break;
        case 10:
          Logger.InfoFormat("DoFireEvent FailureOpen. Error Info: {0}", m_ErrorInfo);
          OnErrorOccurred(new ErrorEventArgs(301, m_ErrorInfo));
          break;
        default:
          throw new ArgumentException("The event is not implemented.");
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

    /// <summary>
    /// One communication attempt and one reconnection attempt, fewer than the serial connection
    /// allows.
    /// </summary>
    protected override int GetMaxCommunicationRetries()
    {
      return 1;
    }

    protected override int GetMaxReconnectionRetries()
    {
      return 1;
    }
  }
}
