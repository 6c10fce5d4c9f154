/*
 * Runs a modem's dial dialogue as a small state machine of its own, with the states Closed,
 * Initialising, Dialling and Connected. Open starts Initialising and opens the line, and the
 * line's Open status then sends the initialisation. Each reply from the modem is collected in
 * m_Answer and checked against the configured answers; each match moves the dial on one step and
 * clears the collected text. Every public entry point takes the lock handed in by the derived
 * class, so status, data and writes never change the dial state at the same time. The state
 * machine methods are empty because the dial states do that work.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using log4net;
using Shared.Infra;
using ErrorEventArgs = Shared.Infra.ErrorEventArgs;

namespace Shared.Connection
{
    /// <summary>
    /// A modem between the 1107 layer and the line below it (serial port or TCP). Open opens the
    /// line, sends ModemInitialisation, waits for AnswerReady, dials DialInitialisation and the
    /// number (or IP address), and reports the layer open on AnswerConnected; from then on data
    /// passes through. AnswerBusy, AnswerNoCarrier and AnswerError are raised as errors. This layer
    /// reports Closed itself, so the 1107 layer above it does not.
    /// </summary>
    public abstract class ConnectionModemBase : Connection
    {
        private static readonly ILog Logger = LogManager.GetLogger("Modem");

        private enum DialState { Closed, Initialising, Dialling, Connected }

        private readonly object m_ThisLock;
        private DialState m_State = DialState.Closed;
        private bool m_LowerOpen;
        /// <summary>
        /// Modem text is gathered across receives until a configured answer is found in it. It is
        /// cleared at each step so that an old reply cannot match the next one.
        /// </summary>
        private string m_Answer = string.Empty;

        public string PhoneNumber { get; set; }
        public string AnswerNoCarrier { get; set; }
        public string AnswerBusy { get; set; }
        public string AnswerConnected { get; set; }
        public string AnswerError { get; set; }
        public string AnswerReady { get; set; }
        public string DialInitialisation { get; set; }
        public string ModemInitialisation { get; set; }

        /// <summary>
        /// thisLock must not be null, because lock throws on a null object.
        /// </summary>
        protected ConnectionModemBase(Hashtable properties, object thisLock) : base(properties)
        {
            m_ThisLock = thisLock;
            // Line settings of a serial port while it talks to the modem.
            ModemSettings.Parity = ParseEnum(PropertyString("None", properties, "Parity"), Parity.None);
            // Enum names are read ignoring case, so "two" gives StopBits.Two; a name that does not
            // parse falls back to the default.
            ModemSettings.StopBits = ParseEnum(PropertyString("One", properties, "StopBits"), StopBits.One);
            ModemSettings.DataBits = PropertyInt(8, properties, "DataBits");
            ModbusSettings.IsModemConnection = true;
        }

        private static T ParseEnum<T>(string text, T defaultValue) where T : struct
        {
            T value;
            return Enum.TryParse(text, true, out value) ? value : defaultValue;
        }

        public override void Open()
        {
            lock (m_ThisLock)
            {
                m_State = DialState.Initialising;
                m_Answer = string.Empty;
                // If the line reports Open on this thread during this call, the reentrant lock
                // lets the handler run, and the handler already sees Initialising.
                LowerLayer.Open();
            }
        }

        public override void Close()
        {
            lock (m_ThisLock)
            {
                // Read before closing the line, because if the line reports Closed, its handler
                // clears m_LowerOpen and passes Closed up; reading first keeps Closed from being
                // reported twice.
                bool lowerOpen = m_LowerOpen;
                m_State = DialState.Closed;
                LowerLayer.Close();
                // A line that never opened reports nothing, so the Closed status comes from here.
                if (!lowerOpen)
                {
                    OnStatusChanged(UTEnums.Status.Closed);
                }
            }
        }

        public override void WriteText(string sContent)
        {
            lock (m_ThisLock)
            {
                if (m_State == DialState.Connected)
                {
                    LowerLayer.WriteText(sContent);
                }
                else
                {
                    // Text written before the modem is connected is dropped with this warning;
                    // WriteBytes drops bytes without one.
                    Logger.WarnFormat("Not connected, dropped: {0}", ISO1155.StringReadable(sContent));
                }
            }
        }

        public override void WriteBytes(byte[] baContent)
        {
            lock (m_ThisLock)
            {
                if (m_State == DialState.Connected)
                {
                    LowerLayer.WriteBytes(baContent);
                }
            }
        }

        public override void StatusChangedEventHandler(object sender, UTEnums.Status status)
        {
            lock (m_ThisLock)
            {
                // Open from the line is never passed up; this layer reports Open only when
                // AnswerConnected arrives. An Open outside Initialising only sets the flag.
                if (status == UTEnums.Status.Open)
                {
                    m_LowerOpen = true;
                    if (m_State == DialState.Initialising)
                    {
                        // The serial line goes to the modem's settings for the AT dialogue.
                        LowerLayer.SwitchRS232Connection();
                        Send(ModemInitialisation);
                    }
                }
                else if (status == UTEnums.Status.Closed)
                {
                    // Closed resets the dial from any state and goes up; any status other than
                    // Open and Closed is dropped here.
                    m_LowerOpen = false;
                    m_State = DialState.Closed;
                    OnStatusChanged(status);
                }
            }
        }

        public override void DataReceivedEventHandler(object sender, DataReceivedEventArgs e)
        {
            lock (m_ThisLock)
            {
                if (m_State == DialState.Connected)
                {
                    OnDataReceived(e);
                    return;
                }
                // After a failure or a close, leftover modem text is dropped.
                if (m_State == DialState.Closed)
                {
                    return;
                }

                // Bytes are decoded as ASCII and appended to the text collected so far.
                m_Answer += e.IsText ? e.Text : Encoding.ASCII.GetString(e.Data);
                Logger.InfoFormat("Modem answer: {0}", ISO1155.StringReadable(m_Answer));
                // The failure answers are checked first and in every state, so a busy reply fails
                // the dial even when the collected text also holds the ready answer.
                if (Answered(AnswerBusy))
                {
                    Fail(ErrorCode.ModemBusy, ConnectionText.ModemAnswerBusy);
                }
                else if (Answered(AnswerNoCarrier))
                {
                    Fail(ErrorCode.ModemNoCarrier, ConnectionText.ModemAnswerNoCarrier);
                }
                else if (Answered(AnswerError))
                {
                    Fail(ErrorCode.ModemError, ConnectionText.ModemAnswerError);
                }
                else if (m_State == DialState.Initialising && Answered(AnswerReady))
                {
                    m_State = DialState.Dialling;
                    m_Answer = string.Empty;
                    // For example, DialInitialisation "ATD" with PhoneNumber "123" sends "ATD123"
                    // followed by a carriage return.
                    Send(DialInitialisation + PhoneNumber + "\r");
                }
                else if (m_State == DialState.Dialling && Answered(AnswerConnected))
                {
                    m_State = DialState.Connected;
                    m_Answer = string.Empty;
                    // Back to the meter's line settings for the protocol.
                    LowerLayer.SwitchRS232Connection();
                    OnStatusChanged(UTEnums.Status.Open);
                }
            }
        }

        private bool Answered(string answer)
        {
            // An unset or empty answer never matches, so leaving one empty switches that check
            // off; a match may sit anywhere in the collected text.
            return !string.IsNullOrEmpty(answer) && m_Answer.Contains(answer);
        }

        private void Send(string command)
        {
            Logger.InfoFormat("Modem command: {0}", ISO1155.StringReadable(command));
            LowerLayer.WriteText(command);
        }

        private void Fail(int errorId, string text)
        {
            Logger.Error(text);
            // Setting Closed makes later modem text be dropped; the line below is left as it is.
            m_State = DialState.Closed;
            m_Answer = string.Empty;
            OnErrorOccurred(new ErrorEventArgs(errorId, text));
        }

        /// <summary>
        /// No state machine work here; the dial states above do this layer's job.
        /// </summary>
        public override void DoConnect() { }
        public override void DoDisconnect() { }
        public override void InitializeKeepAlive() { }
        public override void DoKeepAlive() { }
        public override void DoExecute(object p) { }
        public override void DoReconnect() { }
        public override void DoInitialize() { }
        public override void DoFireEvent(int p) { }

        public override Connection_SS.FSMMessages.Action GetSelectedAction()
        {
            return Connection_SS.FSMMessages.Action.None;
        }

        public override void SetSelectedAction(Connection_SS.FSMMessages.Action action) { }
    }
}
