using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using log4net;
using ErrorEventArgs = Shared.Infra.ErrorEventArgs;

namespace Shared.Connection
{
  /// <summary>
  /// Class used to represent a RS232 Connection.
  /// </summary>
  public class ConnectionRs232 : Connection
  {
    /// <summary>
    /// General logger
    /// </summary>
    static readonly ILog Logger = LogManager.GetLogger("RS232");

    #region members

    //variables
    private readonly int m_BaudRate;
    private readonly int m_DataBits;
    private readonly bool m_DtrEnable;
    private readonly Handshake m_Handshake;
    private readonly bool m_RtsEnable;
    private readonly Parity m_Parity;
    private readonly string m_PortName;
    private readonly int m_ReadBufferSize;
    private readonly int m_ReadTimeout;
    private readonly System.IO.Ports.SerialPort m_SerialPort;
    private readonly StopBits m_StopBits;
    private readonly int m_WriteBufferSize;
    private readonly int m_WriteTimeout;

    /// <summary>
    /// Replaced in the constructor by the lock object passed in; this first instance is only used
    /// if the constructor does not run.
    /// </summary>
    private readonly object m_ThisLock = new object();

    /// <summary>
    /// Line settings forced while the modbus-off command is sent in RTU mode; they last until
    /// DoInitialize restores the configured ones.
    /// </summary>
    private const int DatabitsRtu = 8;
    private const Parity ParityRtu = Parity.None;
    private const StopBits StopbitsRtu = StopBits.One;

    /// <summary>
    /// Line settings for the ASCII form of the modbus-off command.
    /// </summary>
    private const int DatabitsAscii = 7;
    private const Parity ParityAscii = Parity.Even;
    private const StopBits StopbitsAscii = StopBits.One;

    private ActionInformation m_CurrentAction;

    private string m_ErrorInfo = "";

    /// <summary>
    /// Indicating if this is the first connection. E.g. (first) opening of a serial port. The first 'data received' event is therefore different to others, so to know this, we need this bool.
    /// </summary>
    private bool m_FirstConnect = false;

    /// <summary>
    /// Simple int which functionally means nothing, but is used to compare 'this' particular connectionrs232 object to throughout the log files.
    /// </summary>
    private int m_OpenCounter = 0;

    #endregion

    /// <summary>
    /// Constructor class.
    /// </summary>
    /// <param name="properties">Hashtable containing all additional information.</param>
    /// <param name="thisLock">The object on which a lock is acquired.</param>
    public ConnectionRs232( Hashtable properties, object thisLock ) : base( properties )
    {
      m_ThisLock = thisLock;

      Name = PropertyString( "RS232", properties, "Name" );

      m_PortName = PropertyString("COM1", properties, "Port");
      m_BaudRate = PropertyInt(9600, properties, "BaudRate");
      // Enum.Parse throws on a name that is not in the enum, so a bad setting stops construction.
      m_Parity = (Parity)Enum.Parse(typeof(Parity), PropertyString("None", properties, "Parity"));
      m_DataBits = PropertyInt(8, properties, "DataBits");
      m_StopBits = (StopBits)Enum.Parse(typeof(StopBits), PropertyString("One", properties, "StopBits"));
      m_Handshake = (Handshake)Enum.Parse(typeof(Handshake), PropertyString("None", properties, "Handshake"));
      m_RtsEnable = PropertyBool(true, properties, "RtsEnable");
      // Both timeouts are in milliseconds, as SerialPort uses them.
      m_ReadTimeout = PropertyInt(500, properties, "ReadTimeout");
      m_WriteTimeout = PropertyInt(500, properties, "WriteTimeout");
      m_DtrEnable = PropertyBool(false, properties, "DtrEnable");
      m_ReadBufferSize = PropertyInt(4096, properties, "ReadBufferSize");
      m_WriteBufferSize = PropertyInt(2048, properties, "WriteBufferSize");

      // Port settings are set in DoInitialize, not here, so the port must pass through
      // DoInitialize before it is opened.
      m_SerialPort = new SerialPort();

      // Built after all settings are read, because starting it can call back into this object.
      Connection_SS.ConnectionSS connectionSS = new Connection_SS.ConnectionSS( this, false );
      connectionSS.setDebugLog( LogWriter );

      connectionSS.start();

      SetStateMachine( connectionSS );
    }

    #region public methods

    /// <summary>
    /// Open the Connection.
    /// Open a serial port.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_CONNECT State.</para>
    /// </summary>
    public override void Open()
    {
      fire((int)ConnectionEvent.Open);
    }

    /// <summary>
    /// A method which switches the connection settings between device/meter settings, and modem settings.
    /// </summary>
    public override void SwitchRS232Connection()
    {
      // If the port is now on the modem line settings, it goes back to the device settings; in any
      // other state it goes to the modem settings. Baud rate is never changed here.
      if(m_SerialPort.StopBits == ModemSettings.StopBits && m_SerialPort.Parity == (Parity) ModemSettings.Parity && m_SerialPort.DataBits == ModemSettings.DataBits)
      {
        Logger.Info(string.Format("Changing serialport settings to device    databits: {0}->{3}   parity: {1}->{4}    stopbits: {2}->{5}", m_SerialPort.DataBits, m_SerialPort.Parity, m_SerialPort.StopBits, m_DataBits, m_Parity, m_StopBits));
        m_SerialPort.Parity = m_Parity;
        m_SerialPort.DataBits = m_DataBits;
        m_SerialPort.StopBits = m_StopBits;
        return;
      }

      Logger.Info(string.Format("Changing serialport settings to modem    databits: {0}->{3}   parity: {1}->{4}    stopbits: {2}->{5}", m_DataBits, m_Parity, m_StopBits, ModemSettings.DataBits, ModemSettings.Parity, ModemSettings.StopBits));
      // Here the stop bits are set before parity and data bits, the reverse of the other branch.
      m_SerialPort.StopBits = ModemSettings.StopBits;
      m_SerialPort.Parity = ModemSettings.Parity;
      m_SerialPort.DataBits = ModemSettings.DataBits;
    }

    /// <summary>
    /// Closes the Connection.
    /// </summary>
    public override void Close()
    {
      lock ( m_ThisLock )
      {
        fire((int)ConnectionEvent.Close);
      }
    }

    /// <summary>
    /// Sends specified text to the attached device.
    /// </summary>
    /// <param name="sContent">Data to send in text format.</param>
    public override void WriteText( string sContent )
    {
      lock ( m_ThisLock )
      {
        m_CurrentAction = new ActionInformation( Connection_SS.FSMMessages.Action.Write, sContent );
        fire((int) ConnectionEvent.Execute);
      }
    }

    /// <summary>
    /// Sends specified bytes to the attached device.
    /// </summary>
    /// <param name="baContent">Data to send in raw format.</param>
    public override void WriteBytes( byte[] baContent )
    {
      lock ( m_ThisLock )
      {
        m_CurrentAction = new ActionInformation( Connection_SS.FSMMessages.Action.Write, baContent );
        fire((int)ConnectionEvent.Execute);
      }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Reads only what is waiting now, at most the buffer length per call.
    /// </summary>
    private byte[] ReadExistingBytes()
    {
      byte[] buffer = new byte[m_ReadBufferSize];
      int nrReceivedBytes = m_SerialPort.Read(buffer, 0, Math.Min(buffer.Length, m_SerialPort.BytesToRead));

      byte[] receivedBytes = new byte[nrReceivedBytes];
      for (int i = 0; i < nrReceivedBytes; i++)
      {
        receivedBytes[i] = buffer[i];
      }

      return receivedBytes;
    }

    #endregion

    #region Public abstract methods

    private void serialPort_DataReceived( object sender, SerialDataReceivedEventArgs e )
    {
      lock ( m_ThisLock )
      {
        string receivedData = "";

        // Loops until the input buffer is empty so that one burst becomes one DataReceived event;
        // IsOpen is checked again each pass because the port may be closed meanwhile.
        while (m_SerialPort.IsOpen && m_SerialPort.BytesToRead > 0)
        {
          byte[] bytes = ReadExistingBytes();
          if (m_FirstConnect) { Logger.DebugFormat("FIRSTCONNECT IS : {0}. This bit is used to detect 'the first' data received after a connecion.", m_FirstConnect);}

          // Each chunk passes through CorrectAscii8Bit before decoding with the system code page.
          receivedData += Encoding.Default.GetString(CorrectAscii8Bit(bytes));
          Logger.Info(string.Format("serialport data received: {0}", ISO1155.StringPrintable(receivedData)));
        }
        
        // Fires even when nothing was read, with an empty string.
        OnDataReceived( new DataReceivedEventArgs( receivedData ) );
        // Only the first event after opening counts as the first data received.
        m_FirstConnect = false;
      }
    }

    private void serialPort_ErrorReceived( object sender, SerialErrorReceivedEventArgs e )
    {
      lock ( m_ThisLock )
      {
        string errorText = string.Empty;
        bool reportThisError = true;

        switch (e.EventType)
        {
          case SerialError.Frame:
            m_ErrorInfo = "error received: Frame";
            loggerCtx.Error(m_ErrorInfo);

            // A frame error in the first event after opening is logged but not reported.
            if (m_FirstConnect)
            {
              Logger.WarnFormat("Frame error occurred (on received data after connection), probably because a ‘nul’ was received. Ignored to resolve a mantis issue (12786).");
              reportThisError = false;
            }
            else
              errorText = ConnectionText.SerialErrorFrame;
            break;
          case SerialError.Overrun:
            m_ErrorInfo = "error received: Overrun";
            errorText = ConnectionText.SerialErrorOverrun;
            loggerCtx.Error(m_ErrorInfo);
            break;
          case SerialError.RXOver:
            m_ErrorInfo = "error received: RXOver";
            errorText = ConnectionText.SerialErrorRXOver;
            loggerCtx.Error(m_ErrorInfo);
            break;
          case SerialError.RXParity:
            // Parity errors are never reported; with ParityReplace set to 0 the bad byte arrives
            // as a zero byte.
            m_ErrorInfo = "error received: RXParity. Ignoring error.";
            loggerCtx.Info(m_ErrorInfo);
            reportThisError = false;
            break;
          case SerialError.TXFull:
            m_ErrorInfo = "error received: TXFull";
            errorText = ConnectionText.SerialErrorTXFull;
            loggerCtx.Error(m_ErrorInfo);
            break;
          default:
            m_ErrorInfo = "error received: Undefined";
            errorText = ConnectionText.SerialErrorUndefined;
            loggerCtx.Error(m_ErrorInfo);
            break;
        }

        // errorText is never null here, so this logs every time, with an empty text for the cases
        // that set none.
        if (errorText != null)
          Logger.DebugFormat("serialPort_ErrorReceived msg: {0}", errorText);

        if (reportThisError)
          OnErrorOccurred( new ErrorEventArgs( ErrorCode.SerialPortError, errorText ) );

        // Any serial error also ends the first-data window, so a later frame error is reported.
        m_FirstConnect = false;

      }
    }

    /// <summary>
    /// Open the RS232 Connection.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_CONNECT State.</para>
    /// </summary>
    public override void DoConnect()
    {
      bool openSucces = true;

      try
      {
        // A port already open is left as it is and still counts as a success below.
        if (!m_SerialPort.IsOpen)
        {
          m_SerialPort.Open();
          // Modbus is switched off only on direct device links, once, right after the port opens.
          if (!ModbusSettings.IsModemConnection)
          {
            DisableModbus();
          }
          // Set after DisableModbus, which leaves the handlers attached again through
          // DoInitialize, so the next received data or frame error is treated as the first.
          m_FirstConnect = true;
        }
          
      }
      catch
      {
        openSucces = false;
        loggerCtx.Error("Unable to open or connect to the serial port");
        // Kept for the FaultOpen event, which reports it.
        m_ErrorInfo = string.Format(ConnectionText.SerialPortConnectionError, m_SerialPort.PortName);
      }

      if (openSucces)
      {
        m_OpenCounter++;
        Logger.DebugFormat("OpenSucces is TRUE, opencounter = {0} (# indicating the amount of 'connect')", m_OpenCounter);
        fire((int)ConnectionEvent.Success);
        OnStatusChanged(Status.Connected);
      }
      else
        fire((int)ConnectionEvent.Failure);
    }

    public override void DisableModbus()
    {
      if (ModbusSettings.SendCommand)
      {
        try
        {
          // need to stop connection with serialPort to indicate modbus is disabled
          m_SerialPort.DataReceived -= serialPort_DataReceived;
          m_SerialPort.ErrorReceived -= serialPort_ErrorReceived;
          if (!ModbusSettings.IsModemConnection)
          {
            // On direct device links the baud rate is changed for the command; DoInitialize sets
            // it back to the configured rate afterwards.
            m_SerialPort.BaudRate = ModbusSettings.BaudRate;
          }

          // Any other command type sends nothing, but still reaches DoInitialize.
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
          // Always runs, so the configured line settings and both handlers return even when
          // sending failed.
          DoInitialize();
        }
      }
    }

    private void DisableModbusRtu()
    {
      m_SerialPort.DataBits = DatabitsRtu;
      m_SerialPort.Parity = ParityRtu;
      m_SerialPort.StopBits = StopbitsRtu;

      // send wakeup command
      Logger.Info("disable modbus wakeup command: 1\r\n");
      // The wake-up is sent first and the code waits the set timeout before the command.
      m_SerialPort.Write("1\r\n"); //1CR - CR Carriage Return - LF Line Feed
      Thread.Sleep(ModbusSettings.Timeout);
      // The setting holds hex pairs: "0A1B" becomes bytes 10 and 27. An odd length throws on the
      // last pair, and a non-hex pair throws.
      byte[] commandInBytes = ConvertToHexString(ModbusSettings.Command);
      string commandOut = "";
      foreach (var commandByte in commandInBytes)
      {
        commandOut += commandByte.ToString() + " ";
      }
      Logger.Info("disable modbus command: " + commandOut);
      // send disable modbus command
      m_SerialPort.Write(commandInBytes, 0, commandInBytes.Length);
      // Waits again so the device can act before the port is set back to normal.
      Thread.Sleep(ModbusSettings.Timeout);
    }


    private byte[] ConvertToHexString(string command)
    {
      var bytes = new byte[command.Length / 2];
      for (int i = 0; i < command.Length; i += 2)
      {
        string hex = command.Substring(i, 2);
        bytes[i / 2] = Convert.ToByte(hex, 16);
      }
      return bytes;
    }

    private void DisableModbusAscii()
    {
      m_SerialPort.DataBits = DatabitsAscii;
      m_SerialPort.Parity = ParityAscii;
      m_SerialPort.StopBits = StopbitsAscii;

      // send wakeup command
      Logger.Info("disable modbus wakeup command: 1\r\n");
      m_SerialPort.Write("1\r\n");
      Thread.Sleep(ModbusSettings.Timeout);
      // send disable modbus command
      Logger.Info("disable modbus command: " + ModbusSettings.Command + "\r\n");
      // In ASCII mode the command is sent as text with CR LF, not as decoded bytes.
      m_SerialPort.Write(ModbusSettings.Command + "\r\n");
      Thread.Sleep(ModbusSettings.Timeout);
    }

    /// <summary>
    /// Close the Serial port.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_DISCONNECT State.</para>
    /// </summary>
    public override void DoDisconnect()
    {
      try
      {
        // establish disconnection with serialPort
        m_SerialPort.DataReceived -= serialPort_DataReceived;
        m_SerialPort.ErrorReceived -= serialPort_ErrorReceived;

        m_SerialPort.Close();
      }
      catch
      {
        loggerCtx.Error("Error while disconnecting in ConnectionRs232");
      }

      // Disconnect success is fired even when closing threw.
      fire((int)ConnectionEvent.DisconnectSuccess);
      OnStatusChanged(Status.Disconnected);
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
    /// Method used to writea keep alive text to a Telnet Connection.
    /// </summary>
    /// <para>Should only be implemented on TelnetConnection subclass.</para>
    public override void DoKeepAlive()
    {
      loggerCtx.Error("The method DoKeepAlive() in ConnectionRs232 should not be invoked.");
    }

    /// <summary>
    /// Write data to the serial port.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_EXECUTE State.</para>
    /// </summary>
    public override void DoExecute( object p )
    {
      Connection_SS.FSMMessages.Action actionCurrent = m_CurrentAction.Action;

      switch ( actionCurrent )
      {
        case Connection_SS.FSMMessages.Action.Write:
          // Writing to a closed port reports an error and fires neither ExecuteSuccess nor
          // ExecuteFailure.
          if ( !m_SerialPort.IsOpen )
          {
            OnErrorOccurred( new ErrorEventArgs( ErrorCode.WriteToClosedPort, m_PortName ) );
            return;
          }

          try
          {
            // Text goes out as ASCII, so any character above 127 is sent as '?'.
            byte[] bytesToWrite = m_CurrentAction.IsText
                                    ? Encoding.ASCII.GetBytes( m_CurrentAction.Text )
                                    : m_CurrentAction.Data;
            m_SerialPort.Write( bytesToWrite, 0, bytesToWrite.Length );
            fire( (int)ConnectionEvent.ExecuteSuccess );
          }
          catch
          {
            fire( (int)ConnectionEvent.ExecuteFailure );
            loggerCtx.Error("Major error occured in DoExecute() in ConnectionRs232");
          }
          break;
        default:
          throw new NotSupportedException("The action is not support yet.");
      }
    }

    public override void DoReconnect()
    {
      OnErrorOccurred( new ErrorEventArgs( ErrorCode.ConnectionFailure, null ) );
    }

    /// <summary>
    /// Initialize the Serial port.
    /// <para>Called by the Connection base class on the CurrentThreadId State thread.</para>
    /// <para>Handles the ConnectionState.DO_INITIALIZE State.</para>
    /// </summary>
    public override void DoInitialize()
    {
      // Port name and buffer sizes can only be set while the port is closed; the line settings
      // below may also change on an open port.
      if (!m_SerialPort.IsOpen)
      {
        m_SerialPort.PortName = m_PortName;

        m_SerialPort.ReadBufferSize = m_ReadBufferSize;
        m_SerialPort.WriteBufferSize = m_WriteBufferSize;

        // A parity error then yields a zero byte in place of the received one.
        m_SerialPort.ParityReplace = 0;
      }
      m_SerialPort.BaudRate = m_BaudRate;
      m_SerialPort.Parity = m_Parity;
      m_SerialPort.DataBits = m_DataBits;
      // A StopBits value of None (0) is not applied, so the port keeps its current stop bits.
      if ( m_StopBits != 0 )
        m_SerialPort.StopBits = m_StopBits;
      m_SerialPort.Handshake = m_Handshake;
      m_SerialPort.RtsEnable = m_RtsEnable;
      m_SerialPort.ReadTimeout = m_ReadTimeout;
      m_SerialPort.WriteTimeout = m_WriteTimeout;
      m_SerialPort.DtrEnable = m_DtrEnable;

      // Removing before adding keeps each handler attached once, however often this runs.
      m_SerialPort.ErrorReceived -= serialPort_ErrorReceived;
      m_SerialPort.ErrorReceived += serialPort_ErrorReceived;

      m_SerialPort.DataReceived -= serialPort_DataReceived;
      m_SerialPort.DataReceived += serialPort_DataReceived;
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
        case (int)ConnectionEvent.Success:
        case (int)ConnectionEvent.Close:
          break;
        /// State transition 10
        case (int)ConnectionEvent.FaultOpen:
          Logger.InfoFormat("DoFireEvent FailureOpen. Error Info: {0}", m_ErrorInfo);
          OnErrorOccurred( new ErrorEventArgs( ErrorCode.SerialPortError, m_ErrorInfo ) );
          break;
        default:
          throw new NotSupportedException( "The event is not implemented." );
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
        // Three tries for each step on a real line, against one for the file simulator.
        return 3;
    }

    protected override int GetMaxReconnectionRetries()
    {
        return 3;
    }

    #endregion
  }
}
