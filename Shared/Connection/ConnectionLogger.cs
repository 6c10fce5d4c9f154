/*
 * A pass-through layer that logs every call going down the stack and every event coming up it,
 * forwarding each one unchanged to LowerLayer or to the layer above. Each logged pass holds the
 * lock handed in by ConnectionFactory, which other layers of the stack share, so a log entry, the
 * forwarded call and the log exit run as one unit. Monitor locks are reentrant, so nested layers
 * on the same thread taking the same lock do not block. Another thread waits until the whole pass
 * returns.
 */
using System;
using System.Text;
using System.Collections;
using log4net;
using Connection_SS;
using Shared.Infra;

namespace Shared.Connection
{
  /// <summary>
  /// ConnectionLogger
  /// This is a helper layer wich pust logger commands in the stac of connections.
  /// 
  /// Settings in properties:
  /// <Connection type="Logger">
  /// 	<Properties>
  ///   	<Property key="ID">1234</Property>
  ///   	<Property key="ShowEntry">True</Property>
  ///   	<Property key="ShowExit">True</Property>
  /// 	</Properties>
  /// </Connection>
  /// </summary>
  public class ConnectionLogger : Connection
  {
    // initialize a logger
    private static readonly ILog loggerInput = LogManager.GetLogger("Input");
    private static readonly ILog loggerOutput = LogManager.GetLogger("Output");
    private static readonly ILog loggerControl = LogManager.GetLogger("Control");
    private String ID;                                      // Log entries name tag
    /// <summary>
    /// These gate EntryLog and ExitLog separately, so each logged call writes zero, one or two
    /// lines. Both are read with true as the first argument.
    /// </summary>
    private bool showEntry, showExit;
    /// <summary>
    /// The constructor always overwrites this with the caller's lock; a null lock would make every
    /// lock statement below throw ArgumentNullException.
    /// </summary>
    private object thisLock = new object();

    public ConnectionLogger(Hashtable properties, object thisLock) : base(properties)
    {
      this.thisLock = thisLock;
      Name = "Logger";
      ID = PropertyString("NotSet", properties, "ID");
      showEntry = PropertyBool(true, properties, "ShowEntry");
      showExit = PropertyBool(true, properties, "ShowExit");
    }

    #region Interface_to_higher_level / from user

    /// <summary>
    /// Open a connection on the porttype that is set in the 'StateMachine'
    /// </summary>
    public override void Open()
    {
      lock (thisLock)
      {
        // Open and Close log to the Control logger. Writes, received data, errors and status
        // changes all use the Output logger.
        EntryLog(loggerControl, FormatText("Connection Opening"));
        LowerLayer.Open();
        ExitLog(loggerControl, FormatText("Connection Opened"));
      }
    }

    /// <summary>
    /// Close the opened connection held in the 'StateMachine'
    /// </summary>
    public override void Close()
    {
      lock (thisLock)
      {
        EntryLog(loggerControl, FormatText("Connection Closing"));
        LowerLayer.Close();
        ExitLog(loggerControl, FormatText("Connection Closed"));
      }
    }

    /// <summary>
    /// Log the connection action followed by the input and call the lower layer write method.
    /// </summary>
    /// <param name="sContent">The string to write to the connection</param>
    public override void WriteText(string sContent)
    {
      lock (thisLock)
      {
        EntryLog(loggerOutput, FormatText("Writing string: " + ISO1155.StringPrintable(sContent)));
        LowerLayer.WriteText(sContent);
        ExitLog(loggerOutput, FormatText("Write Done"));
      }
    }

    public override void WriteBytes(byte[] baContent)
    {
      lock (thisLock)
      {
        // Only the fact that bytes were written is logged, not their content.
        EntryLog(loggerOutput, FormatText("Writing with bytearray."));
        LowerLayer.WriteBytes(baContent);
        ExitLog(loggerOutput, FormatText("Write Done"));
      }
    }
    #endregion Interface_to_higher_level / from user

    #region method_calls_from_events_below
    public override void DataReceivedEventHandler(Object sender, DataReceivedEventArgs e)
    {
      lock (thisLock)
      {
        if (e.IsText)
        {
          EntryLog(loggerOutput, FormatText("DataReceived entry, string: " + ISO1155.StringPrintable(e.Text)));
        }
        else
        {
          EntryLog(loggerOutput, FormatText("DataReceived entry, no text"));
        }

        // The event is raised while the lock is still held, so the handlers above run inside it.
        OnDataReceived(e);

        ExitLog(loggerOutput, FormatText("DataReceived exit"));
      }
    }

    public override void ErrorEventHandler(Object sender, ErrorEventArgs e)
    {
      lock (thisLock)
      {
        // ErrorText.GetStringByID turns the error ID into text for the log only; the event itself
        // is passed up unchanged.
        string s = string.Format("ErrorReceived entry, error text: {0}", ErrorText.GetStringByID(e.ID));

        EntryLog(loggerOutput, FormatText(s));

        OnErrorOccurred(e);

        ExitLog(loggerOutput, FormatText("ErrorReceived exit"));
      }
    }

    public override void StatusChangedEventHandler(Object sender, UTEnums.Status status)
    {
      lock (thisLock)
      {
        var s = string.Format("Status changed entry, status: {0}", status.ToString());

        EntryLog(loggerOutput, FormatText(s));

        OnStatusChanged(status);

        ExitLog(loggerOutput, FormatText("StatusChanged exit"));
      }
    }
    #endregion method_calls_from_events_below

    #region helperfunctions

    /// <summary>
    /// Prefixes the layer's ID tag: ID 1234 and "Write Done" give "[1234] Write Done".
    /// </summary>
    private string FormatText(string s)
    {
      var buffer = new StringBuilder();
      buffer.AppendFormat("[{0}] {1}", ID, s);
      return buffer.ToString();
    }

    private void EntryLog(ILog logger, String s)
    {
      if (showEntry)
      {
        logger.Info(s);
      }
    }

    private void ExitLog(ILog logger, String s)
    {
      if (showExit)
      {
        logger.Info(s);
      }
    }
    #endregion helperfunctions

    /// <summary>
    /// These hooks do nothing in this layer, and GetSelectedAction reports FSMMessages.Action.None.
    /// </summary>
    public override void DoConnect()
    {
    }

    public override void DoDisconnect()
    {
    }

    public override void InitializeKeepAlive()
    {
    }

    public override void DoKeepAlive()
    {
    }

    public override void DoExecute(object p)
    {
    }

    public override void DoReconnect()
    {
    }

    public override void DoInitialize()
    {
    }

    /// <summary>
    /// Forwarded straight down with no logging or locking, like DisableModbus.
    /// </summary>
    public override void SwitchRS232Connection()
    {
      LowerLayer.SwitchRS232Connection();
    }

    public override void DisableModbus()
    {
      LowerLayer.DisableModbus();
    }

    public override void DoFireEvent(int p)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public override FSMMessages.Action GetSelectedAction()
    {
      return FSMMessages.Action.None;
    }

    public override void SetSelectedAction(FSMMessages.Action action)
    {
    }
  } // End Class ConnectionLog
}
