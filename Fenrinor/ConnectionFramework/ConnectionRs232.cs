/*
 * Drives a serial port through the shared connection state machine. The constructor reads the
 * settings once from a property table, and DoInitialize applies them to the port and hooks its
 * data and error events. DoConnect opens the port, and DoExecute writes the pending action's
 * bytes. Client calls store m_CurrentAction under the shared lock and fire an event, and the state
 * machine then calls the Do* methods. Incoming bytes are gathered under the same lock and raised
 * as one DataReceived event per callback. DisableModbus can send a wakeup line and a configured
 * command with temporary framing, and SwitchRS232Connection toggles between device and modem
 * framing.
 */
namespace Fenrinor.ConnectionFramework
{
  using System;
  using System.Collections;
  using System.IO.Ports;
  using System.Threading;

  using log4net;

  using Fenrinor.Infra;
  using System.Text;

  public class ConnectionRs232 : Connection
  {
    private static readonly ILog Logger = LogManager.GetLogger("RS232");

    /// <summary>
    /// Fixed framing used only while DisableModbus sends its commands: 8N1 for RTU and 7E1 for
    /// ASCII; DoInitialize then restores the configured values.
    /// </summary>
    private const int DatabitsRtu = 8;
    private const Parity ParityRtu = Parity.None;
    private const StopBits StopbitsRtu = StopBits.One;

    private const int DatabitsAscii = 7;
    private const Parity ParityAscii = Parity.Even;
    private const StopBits StopbitsAscii = StopBits.One;

    private readonly int m_BaudRate;
    private readonly int m_DataBits;
    private readonly bool m_DtrEnable;
    private readonly Handshake m_Handshake;
    private readonly bool m_RtsEnable;
    private readonly Parity m_Parity;
    private readonly string m_PortName;
    private readonly int m_ReadBufferSize;
    private readonly int m_ReadTimeout;
    private readonly SerialPort m_SerialPort;
    private readonly StopBits m_StopBits;
    private readonly int m_WriteBufferSize;
    private readonly int m_WriteTimeout;
    /// <summary>
    /// Replaced in the constructor by the caller's lock object, which is shared with the data and
    /// error callbacks.
    /// </summary>
    private readonly object m_ThisLock = new object();

    private ActionInformation m_CurrentAction;

    private string m_ErrorInfo = "";
    /// <summary>
    /// Set when DoConnect opens the port and cleared by the first data or error callback; while it
    /// is set, a frame error is not reported.
    /// </summary>
    private bool m_FirstConnect;
    /// <summary>
    /// Counts successful DoConnect calls, including ones where the port was already open; it is
    /// used only in the log.
    /// </summary>
    private int m_OpenCounter;

    /// <summary>
    /// The defaults are COM1, 9600 baud, no parity, 8 data bits, one stop bit, no handshake, RTS
    /// on, DTR off, 500 ms timeouts and 4096/2048-byte buffers. Enum.Parse throws for an unknown
    /// name, so a bad Parity, StopBits or Handshake string fails construction. The SerialPort is
    /// left unconfigured until DoInitialize.
    /// </summary>
    public ConnectionRs232(Hashtable properties, object thisLock) : base(properties)
    {
      m_ThisLock = thisLock;

      Name = PropertyString("RS232", properties, "Name");

      m_PortName = PropertyString("COM1", properties, "Port");
      m_BaudRate = PropertyInt(9600, properties, "BaudRate");
      m_Parity = (Parity)Enum.Parse(typeof(Parity), PropertyString("None", properties, "Parity"));
      m_DataBits = PropertyInt(8, properties, "DataBits");
      m_StopBits = (StopBits)Enum.Parse(typeof(StopBits), PropertyString("One", properties, "StopBits"));
      m_Handshake = (Handshake)Enum.Parse(typeof(Handshake), PropertyString("None", properties, "Handshake"));
      m_RtsEnable = PropertyBool(true, properties, "RtsEnable");
      m_ReadTimeout = PropertyInt(500, properties, "ReadTimeout");
      m_WriteTimeout = PropertyInt(500, properties, "WriteTimeout");
      m_DtrEnable = PropertyBool(false, properties, "DtrEnable");
      m_ReadBufferSize = PropertyInt(4096, properties, "ReadBufferSize");
      m_WriteBufferSize = PropertyInt(2048, properties, "WriteBufferSize");

      m_SerialPort = new SerialPort();

      Connection_SS.ConnectionSS tFSM = new Connection_SS.ConnectionSS(this, false);
      tFSM.setDebugLog(LogWriter);
      tFSM.start();

      SetStateMachine(tFSM);
    }

    public override void Open()
    {
      fire(0);
    }

    public override void SwitchRS232Connection()
    {
      // If the port currently has modem framing, it goes back to the configured device framing; in
      // any other state it takes the modem framing. The baud rate is not changed.
      if (this.m_SerialPort.StopBits == ModemSettings.StopBits &&
          this.m_SerialPort.Parity == ModemSettings.Parity &&
          this.m_SerialPort.DataBits == ModemSettings.DataBits)
      {
        Logger.Info(
          $"Changing serialport settings to device    databits: {this.m_SerialPort.DataBits}->{m_DataBits}   parity: {this.m_SerialPort.Parity}->{m_Parity}    stopbits: {this.m_SerialPort.StopBits}->{this.m_StopBits}");
        this.m_SerialPort.Parity = this.m_Parity;
        this.m_SerialPort.DataBits = this.m_DataBits;
        this.m_SerialPort.StopBits = this.m_StopBits;
      }
      else
      {
        Logger.Info(
          $"Changing serialport settings to modem    databits: {this.m_DataBits}->{ModemSettings.DataBits}   parity: {this.m_Parity}->{ModemSettings.Parity}    stopbits: {this.m_StopBits}->{ModemSettings.StopBits}");
        this.m_SerialPort.StopBits = ModemSettings.StopBits;
        this.m_SerialPort.Parity = ModemSettings.Parity;
        this.m_SerialPort.DataBits = ModemSettings.DataBits;
      }
    }

    public override void Close()
    {
      lock (m_ThisLock)
      {
        fire(3);
      }
    }

    public override void WriteText(string sContent)
    {
      lock (m_ThisLock)
      {
        m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, sContent);
        fire(4);
      }
    }

    public override void WriteBytes(byte[] baContent)
    {
      lock (m_ThisLock)
      {
        m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, baContent);
        fire(4);
      }
    }

    /// <summary>
    /// Reads only the bytes already buffered, so a partial message can be delivered. The caller
    /// loops until BytesToRead is zero. At most m_ReadBufferSize bytes are read in one call.
    /// </summary>
    private byte[] ReadExistingBytes()
    {
      var readBuffer = new byte[m_ReadBufferSize];
      int length = m_SerialPort.Read(readBuffer, 0, Math.Min(m_SerialPort.BytesToRead, readBuffer.Length));
      var bytes = new byte[length];
      for (int i = 0; i < length; i++)
      {
        bytes[i] = readBuffer[i];
      }
      return bytes;
    }

    private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
      lock (m_ThisLock)
      {
        string sContent = "";

        // The loop keeps reading while bytes keep arriving, so one callback can collect several
        // chunks. Each chunk is corrected and decoded on its own. The event below is raised even
        // when nothing was read.
        while (m_SerialPort.IsOpen && m_SerialPort.BytesToRead > 0)
        {
          byte[] readbuffer = ReadExistingBytes();
          if (this.m_FirstConnect)
          {
            Logger.DebugFormat(
              "FIRSTCONNECT IS : {0}. This bit is used to detect 'the first' data received after a connecion.",
              this.m_FirstConnect);
          }

          sContent += Encoding.Default.GetString(CorrectAscii8Bit(readbuffer));
          Logger.Info($"serialport data received: {sContent.StringPrintable()}");
        }
        OnDataReceived(new DataReceivedEventArgs(sContent));
        // Only the first delivery after opening counts as the first connect.
        m_FirstConnect = false;

      }
    }

    private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
      lock (m_ThisLock)
      {
        string errorMessage = string.Empty;
        bool handleError = true;
        // Each case sets m_ErrorInfo. Only handleError decides whether listeners hear about the
        // error, which goes out as error code 1.
        switch (e.EventType)
        {
          case SerialError.Frame:
            m_ErrorInfo = "error received: Frame";
            loggerCtx.Error(m_ErrorInfo);

            if (this.m_FirstConnect) //P-010 can send a NUL char which causes the frame error and we get nothing on the screen
            {
              Logger.WarnFormat(
                "Frame error occurred (on received data after connection), probably because a ‘nul’ was received. Ignored to resolve a mantis issue (12786).");
              // A frame error right after opening is only logged.
              handleError = false;
            }
            else
            {
              errorMessage = ConnectionText.SerialErrorFrame;
            }

            break;
          case SerialError.Overrun:
            m_ErrorInfo = "error received: Overrun";

            errorMessage = ConnectionText.SerialErrorOverrun;
            loggerCtx.Error(m_ErrorInfo);
            break;
          case SerialError.RXOver:
            m_ErrorInfo = "error received: RXOver";

            errorMessage = ConnectionText.SerialErrorRXOver;
            loggerCtx.Error(m_ErrorInfo);
            break;
          case SerialError.RXParity:
            //Parity errors may occur when connecting to the second P-010 CASIMIR6 device because the baudrate becomes set to 57600 which
            //causes a mismatch between the sender and receiver.
            //Task 12786. Resolution: Ignoring the message
            m_ErrorInfo = "error received: RXParity. Ignoring error.";
            loggerCtx.Info(m_ErrorInfo);
            // Parity errors are always logged at info level and never reported.
            handleError = false;

            break;
          case SerialError.TXFull:
            m_ErrorInfo = "error received: TXFull";
            errorMessage = ConnectionText.SerialErrorTXFull;
            loggerCtx.Error(m_ErrorInfo);
            break;
          default:
            m_ErrorInfo = "error received: Undefined";
            errorMessage = ConnectionText.SerialErrorUndefined;
            loggerCtx.Error(m_ErrorInfo);
            break;
        }

        if (errorMessage != null)
        {
          Logger.DebugFormat("serialPort_ErrorReceived msg: {0}", errorMessage);
        }

        if (handleError)
        {
          OnErrorOccurred(new ErrorEventArgs(1, errorMessage));
        }

        // Any error callback, reported or not, also ends the first-connect window.
        this.m_FirstConnect = false;
      }
    }

    public override void DoConnect()
    {
      bool bOpenSucces = true;

      try
      {
        // An already open port is not reopened, but the call still counts as a success and fires
        // event 1.
        if (!m_SerialPort.IsOpen)
        {
          m_SerialPort.Open();

          // For direct links, the disable sequence runs right after opening. Its finally block
          // calls DoInitialize, which puts the configured settings and handlers back.
          if (!ModbusSettings.IsModemConnection)
          {
            DisableModbus(); // This call should NOT be placed in the 'open' as it is difficult to set the serialport items right.
          }

          m_FirstConnect = true;
        }
      }
      catch
      {
        // Open can fail, for example on a missing or busy port. The formatted message is kept for
        // DoFireEvent(10).
        bOpenSucces = false;
        loggerCtx.Error("Unable to open or connect to the serial port");
        m_ErrorInfo = string.Format(ConnectionText.SerialPortConnectionError, m_SerialPort.PortName);
      }

      if (bOpenSucces)
      {
        this.m_OpenCounter++;
        Logger.DebugFormat("OpenSucces is TRUE, opencounter = {0} (# indicating the amount of 'connect')",
                            this.m_OpenCounter);
        fire(1); //success
        OnStatusChanged(UTEnums.Status.CONNECTED);
      }
      else
      {
        fire(2); //failure
      }
    }
    public override void DisableModbus()
    {
      // With SendCommand off nothing is sent, and DoInitialize is not called from here.
      if (!ModbusSettings.SendCommand)
      {
        return;
      }

      try
      {
        // Handlers are detached so the wakeup and reboot traffic is not passed to listeners;
        // DoInitialize in the finally block reattaches them.
        m_SerialPort.DataReceived -= serialPort_DataReceived;
        m_SerialPort.ErrorReceived -= serialPort_ErrorReceived;

        // Set baudrate of p110 first, if this is a modem connection the baudrate will be set when rebooting the modem
        if (!ModbusSettings.IsModemConnection)
        {
          // For modem connections the baud rate is left as is.
          m_SerialPort.BaudRate = ModbusSettings.BaudRate;
        }

        // The match is case-sensitive; any other CommandType sends nothing but still ends in
        // DoInitialize.
        switch (ModbusSettings.CommandType)
        {
          case "ASCII":
            DisableModbusAscii();
            break;
          case "RTU":
            DisableModbusRtu();
            break;
        }
      }
      catch
      {
        loggerCtx.Error("Error while disabling Modbus");
      }
      finally
      {
        // Runs even after a failure, so the port always returns to the configured baud rate,
        // framing and handlers.
        DoInitialize();
      }
    }

    private void DisableModbusRtu()
    {
      // Set the serial port settings
      m_SerialPort.DataBits = DatabitsRtu;
      m_SerialPort.Parity = ParityRtu;
      m_SerialPort.StopBits = StopbitsRtu;

      // Send wakeup command
      Logger.Info(string.Format("disable modbus wakeup command: 1{0}{1}", '\r', '\n'));
      // The wakeup line is the same text ConnectionFile recognises as Wakeup. Each Sleep blocks
      // the calling thread for ModbusSettings.Timeout milliseconds, twice per sequence.
      m_SerialPort.Write("1" + '\r' + '\n');
      Thread.Sleep(ModbusSettings.Timeout);

      // Convert the command to bytes for correct data transmission
      byte[] writeBytes = ConvertToHexString(ModbusSettings.Command);

      string logString = "";

      foreach (byte writeByte in writeBytes)
      {
        // The bytes are logged in decimal, for example "10 31 " for the command "0A1F".
        logString += writeByte.ToString() + " ";
      }
      Logger.Info("disable modbus command: " + logString);

      // Send the disable command, Thread.Sleep is needed because meter is rebooting after receiving the command
      m_SerialPort.Write(writeBytes, 0, writeBytes.Length);
      Thread.Sleep(ModbusSettings.Timeout);

    }

    /// <summary>
    /// Reads the text as pairs of hex digits, so "0A1F" gives {0x0A, 0x1F}. An odd length makes
    /// Substring throw on the last pair, and non-hex text makes ToByte throw; DisableModbus catches
    /// both.
    /// </summary>
    private byte[] ConvertToHexString(string command)
    {
      var commandBytes = new byte[command.Length / 2];
      for (int i = 0; i < command.Length; i += 2)
      {
        string byteString = command.Substring(i, 2);
        commandBytes[i / 2] = Convert.ToByte(byteString, 16);
      }

      return commandBytes;
    }

    private void DisableModbusAscii()
    {
      // Set the serial port settings
      m_SerialPort.DataBits = DatabitsAscii;
      m_SerialPort.Parity = ParityAscii;
      m_SerialPort.StopBits = StopbitsAscii;

      // Send wakeup command
      Logger.Info(string.Format("disable modbus wakeup command: 1{0}{1}", '\r', '\n'));
      m_SerialPort.Write("1" + '\r' + '\n');
      Thread.Sleep(ModbusSettings.Timeout);

      // Send the disable command with correct line endings, Thread.Sleep is needed because meter is rebooting after receiving the command
      Logger.Info("disable modbus command: " + ModbusSettings.Command + "\r\n");
      // The ASCII variant sends the command text itself, ended by CRLF.
      m_SerialPort.Write(ModbusSettings.Command + "\r\n"); // no breaks!
      Thread.Sleep(ModbusSettings.Timeout);
    }

    public override void DoDisconnect()
    {
      try
      {
        // Handlers are removed before Close so that no callbacks run afterwards. Event 13 and
        // DISCONNECTED follow even when Close throws.
        m_SerialPort.DataReceived -= serialPort_DataReceived;
        m_SerialPort.ErrorReceived -= serialPort_ErrorReceived;
        m_SerialPort.Close();
      }
      catch
      {
        loggerCtx.Error("Error while disconnecting in ConnectionRs232");
      }
      fire(13);

      OnStatusChanged(UTEnums.Status.DISCONNECTED);
    }

    public override void InitializeKeepAlive()
    {
    }

    public override void DoKeepAlive()
    {
      loggerCtx.Error("The method DoKeepAlive() in ConnectionRs232 should not be invoked.");
    }

    public override void DoExecute(object p)
    {
      Connection_SS.FSMMessages.Action action_enum=m_CurrentAction.Action;
      if (action_enum == Connection_SS.FSMMessages.Action.Write)
      {
        // When the port is closed, error 4 with the port name is raised and neither event 8 nor
        // event 6 is fired.
        if (!m_SerialPort.IsOpen)
        {
          OnErrorOccurred(new ErrorEventArgs(4, m_PortName));
          return;
        }

        try
        {
          // if something is to be send by serial port, do it! 

          byte[] bytes = m_CurrentAction.IsText ? Encoding.ASCII.GetBytes(m_CurrentAction.Text) : m_CurrentAction.Data;
          m_SerialPort.Write(bytes, 0, bytes.Length);
          fire(8); //ok
        }
        catch
        {
          fire(6); //failure
          loggerCtx.Error("Major error occured in DoExecute() in ConnectionRs232");
        }
      }
      else
      {
        throw new NotSupportedException("The action is not support yet.");
      }
    }

    /// <summary>
    /// As in the file connection, no reopen is attempted; only error 3 is reported.
    /// </summary>
    public override void DoReconnect()
    {
      OnErrorOccurred(new ErrorEventArgs(3)) ;
    }

    public override void DoInitialize()
    {
      // PortName and the buffer sizes can only be set while the port is closed, so they are
      // skipped when it is already open; the settings below are always applied.
      if (!m_SerialPort.IsOpen)
      {
        m_SerialPort.PortName = m_PortName;
        m_SerialPort.ReadBufferSize = m_ReadBufferSize;
        m_SerialPort.WriteBufferSize = m_WriteBufferSize;
        m_SerialPort.ParityReplace = 0;
      }
      m_SerialPort.BaudRate = m_BaudRate;
      m_SerialPort.Parity = m_Parity;
      m_SerialPort.DataBits = m_DataBits;
      // SerialPort rejects StopBits.None (value 0), so a configured None leaves the port's current
      // stop bits in place.
      if (m_StopBits != 0)
      {//Stopbit = None
        m_SerialPort.StopBits = m_StopBits;
      }
      m_SerialPort.Handshake = m_Handshake;
      m_SerialPort.RtsEnable = m_RtsEnable;
      m_SerialPort.ReadTimeout = m_ReadTimeout;
      m_SerialPort.WriteTimeout = m_WriteTimeout;
      m_SerialPort.DtrEnable = m_DtrEnable;

      // Removing before adding keeps exactly one subscription per handler, however often
      // DoInitialize runs.
      m_SerialPort.ErrorReceived -= serialPort_ErrorReceived;
      m_SerialPort.ErrorReceived += serialPort_ErrorReceived;

      m_SerialPort.DataReceived -= serialPort_DataReceived;
      m_SerialPort.DataReceived += serialPort_DataReceived;
    }

    /// <summary>
    /// Event 10 passes the open failure on as error 1; events other than 1, 3 and 10 throw
    /// NotSupportedException.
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
          OnErrorOccurred(new ErrorEventArgs(1, m_ErrorInfo));
          break;
        default:
          throw new NotSupportedException("The event is not implemented.");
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
    /// Allows three communication attempts and three reconnection attempts, against one each for
    /// the file connection.
    /// </summary>
    protected override int GetMaxCommunicationRetries()
    {
      return 3;
    }

    protected override int GetMaxReconnectionRetries()
    {
      return 3;
    }
  }
}
