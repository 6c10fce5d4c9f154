/*
 * Drives a serial meter dialogue for the 1107 layer. Each public request (connect, read, write,
 * billing data, discovery, break) starts a thread that takes m_ThisLock, builds a linked chain of
 * ActionInformation steps in m_CurrentAction and calls fire(4). When DoExecute runs, it fires
 * m_CurrentActionTimer. That timer's callback dispatches on the current action: it sends the
 * request and arms a timeout, or it ends the step through ActionDone. Incoming text reaches
 * DataReceivedEventHandler, which routes it by the current action, sets Success and usually fires
 * the timer early. ActionDone then reports the outcome and advances to NextAction. A separate
 * keep-alive timer sends the ident request whenever no action is running.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Shared.Connection.Events;
using Shared.Infra;
using static Shared.Infra.UTEnums;
using ErrorEventArgs = Shared.Infra.ErrorEventArgs;

namespace Shared.Connection
{
    using System.Collections.Generic;
    using System.Linq;
    using log4net;

    /// <summary>
    /// Holds one action chain at a time in m_CurrentAction. The timers, the data handlers and the
    /// request threads all read and replace that shared object, so the order in which they run
    /// decides which step a reply is credited to.
    /// </summary>
    internal class Connection1107 : Connection, I1107
    {
        #region Constructor
        /// <summary>
        /// Reads every timing, retry and address setting from properties, using the defaults shown
        /// when a key is absent. Builds the connect command table, then creates the state machine
        /// and starts it before handing it to the base class. The thisLock argument replaces the
        /// field initializer's lock object, so the caller's lock is the one shared with this
        /// connection.
        /// </summary>
        public Connection1107(Hashtable properties, object thisLock)
            : base(properties)
        {
            ModeCPassword = "";
            // An empty array means Communicate joins no arguments: a read issued before any
            // arguments are set sends "()".
            m_Arguments = new string[0];

            string deviceAddress = MeterTypeSettings.DefaultAddress;

            m_ThisLock = thisLock;
            Name = PropertyString("1107", properties, "Name");
            // A non-empty MeterTypeSettings.DefaultAddress wins over the DeviceAddress property.
            // The property is read only when the default is null or empty.
            m_DeviceAddress = string.IsNullOrEmpty(deviceAddress) ? PropertyString("", properties, "DeviceAddress") : deviceAddress;
            m_DeviceAddressMeterTypeGroup = PropertyString("", properties, "DeviceAddressMeterTypeGroup");
            PropertyString("", properties, "DeviceSN");
            int pauseConnect = PropertyInt(1500, properties, "Pause_EventConnect");
            m_PauseWakeUp = PropertyInt(3000, properties, "Pause_WakeUp");
            m_PauseBreak = PropertyInt(500, properties, "Pause_Break");
            m_TimeOut1107Request = PropertyInt(3000, properties, "TimeOut_1107Request");
            m_TimeOutReadBillingData = PropertyInt(10000, properties, "TimeOut_ReadBillingData");
            m_TimeOutAck = PropertyInt(3000, properties, "TimeOut_Ack");
            m_TimeOutPassword = PropertyInt(3000, properties, "TimeOut_Password");
            m_TimeOutReadData = PropertyInt(10000, properties, "TimeOut_ReadData");
            m_TimeOutReadLoadProfile = PropertyInt(10000, properties, "TimeOut_ReadLoadProfile");
            m_Retries1107Request = PropertyInt(5, properties, "Retries_1107Request");
            m_RetriesReadLoadProfile = PropertyInt(3, properties, "Retries_ReadLoadProfile");
            m_RetriesReadBillingData = PropertyInt(3, properties, "Retries_ReadBillingData");
            m_RetriesReadData = PropertyInt(3, properties, "Retries_ReadData");
            m_TimeOutKeepAlive = PropertyInt(30000, properties, "TimeOut_KeepAlive");
            m_RetriesKeepAlive = PropertyInt(3, properties, "Retries_KeepAlive");
            m_RetriesBusy = PropertyInt(3, properties, "Retries_Busy");
            m_EnableKeepAlive = PropertyBool(true, properties, "Enable_KeepAlive");

            // Starting at None makes DataReceivedEventHandler treat early traffic as idle data,
            // and lets the keep-alive timer send its first ident.
            m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.None, string.Empty);
            TimerCallback currentActionTimerTimeout = OnCurrentActionTimerTimeout;
            // All four timers are created without a due time, so none runs until a Change call
            // arms it.
            m_CurrentActionTimer = new Timer(currentActionTimerTimeout);
            TimerCallback keepAliveTimer = OnKeepAliveTimerTimeout;
            m_KeepAliveTimer = new Timer(keepAliveTimer);
            TimerCallback keepAliveTimeOutTimer = OnKeepAliveTimeOutTimerTimeout;
            m_KeepAliveTimeOutTimer = new Timer(keepAliveTimeOutTimer);
            TimerCallback delayWriteActionTimer = OnDelayWriteActionTimerTimeout;
            m_DelayWriteActionTimer = new Timer(delayWriteActionTimer);
            // The wake-up string uses m_PauseWakeUp as its wait, and the ident request uses
            // Pause_EventConnect. OnTimerConnectToDevice cycles through this table. After a
            // successful connect it drops the wake-up entry, and DoConnect puts it back.
            m_ConnectionCommandInfoTable = new List<CommandInfo>
            {
                new CommandInfo("1\r\n", m_PauseWakeUp)
            };
            string deviceAddress1 = GetDeviceAddress();
            m_ConnectionCommandInfoTable.Add(new CommandInfo("/?" + deviceAddress1 + "!\r\n", pauseConnect));
            // List<T>.Enumerator is a struct copied into the field. Every later change to the
            // table is followed by a fresh GetEnumerator, because MoveNext on an enumerator of a
            // modified list throws.
            m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();

            var fsm = new Connection_SS.ConnectionSS(this, false);
            fsm.setDebugLog(LogWriter);
            fsm.start();
            SetStateMachine(fsm);
        }
        #endregion

        /// <summary>
        /// Falls back to the meter-type-group address when no device address is set. If both are
        /// empty, the ident becomes "/?!\r\n".
        /// </summary>
        private string GetDeviceAddress()
        {
            string deviceAddress = m_DeviceAddress;

            if (string.IsNullOrEmpty(deviceAddress))
            {
                deviceAddress = m_DeviceAddressMeterTypeGroup;   
            }

            return deviceAddress;
        }

        public void SetModeCPassword(string password)
        {
            ModeCPassword = password;
        }

        # region Public methods
        /// <summary>
        /// Runs Open on its own thread, so the caller does not wait on m_ThisLock or on the state
        /// machine.
        /// </summary>
        public void EnableFrameworkForCommunication()
        {
            var connectionThread = new Thread(Open) { Name = "ConnectionThread" };
            connectionThread.Start();
        }

        public void DiscoverDevice()
        {
            var discoverDeviceThread = new Thread(StartDiscoverDevice) { Name = "DiscoverDeviceThread" };
            discoverDeviceThread.Start();
        }

        /// <summary>
        /// While a real action (anything but None or KeepAlive) is running, this only sets
        /// m_IsClosing. The read and write handlers and OnCurrentActionFinished check that flag and
        /// close at their next step. When idle, Close runs on a new thread.
        /// </summary>
        public void DisconnectFromDevice()
        {
            if (m_CurrentAction.Action != Connection_SS.FSMMessages.Action.None &&
                m_CurrentAction.Action != Connection_SS.FSMMessages.Action.KeepAlive)
            {
                m_IsClosing = true;
            }
            else
            {
                var disconnectionThread = new Thread(Close) { Name = "DisconnectionThread" };
                disconnectionThread.Start();    
            }
        }

        public void BillingData()
        {
            var readBillingDataThread = new Thread(ReadBillingData) { Name = "ReadBillingDataThread" };
            readBillingDataThread.Start();
        }

        /// <summary>
        /// Unlike DisconnectFromDevice, a running keep-alive also defers the break. In that case
        /// only m_IsClosing is set, so the break is never sent and the connection closes at the
        /// next check instead.
        /// </summary>
        public void Break()
        {
            if (m_CurrentAction.Action != Connection_SS.FSMMessages.Action.None)
            {
                m_IsClosing = true;
            }
            else
            {
                var breakThread = new Thread(SendBreak) { Name = "BreakThread" };
                breakThread.Start();
            }
        }
        #endregion

        #region I1107
        public event DataMessageReceivedHandler DataMessageReceived;
        public event CommunicationUpdateHandler CommunicationUpdate;
        public event ErrorEventHandler ErrorReceived;
        public event MeterConnectedHandler MeterConnected;
        public event ReadOrWriteFinishedHandler ReadOrWriteFinished;
        public event MeterDisconnectedHandler MeterDisconnected;
        public event CurrentActionFinishedHandler CurrentActionFinished;
        public event CurrentActionStartedHandler CurrentActionStarted;
        public event ActionBreakHandler ActionBreak;
        public event ModeCPasswordIncorrectHandler ModeCPasswordIncorrect;
        public event ReadBillingDataErrorHandler ReadBillingDataError;
        public event HideActionControlsHandler HideActionControls;
        public event CleanUpMeterObjectValueHandler CleanUpMeterObjectValue;
        public string ModeCPassword { get; set; }

        /// <summary>
        /// m_IsLastItem keeps its value across calls: the four-argument Read below leaves it as the
        /// last caller set it, and Read() appends a Break step whenever it is true.
        /// </summary>
        public void Read(string command, string objectCode, string[] arguments, string passWord, bool isLastItem)
        {
            m_IsLastItem = isLastItem;
            Read(command, objectCode, arguments, passWord);
        }

        /// <summary>
        /// Stores the request in fields that Communicate reads on every send and retry. A later
        /// Read or Write overwrites them, so only the most recent request's command, object code,
        /// arguments and password are sent.
        /// </summary>
        public void Read(string command, string objectCode, string[] arguments, string passWord)
        {
            m_Command = command;
            m_ObjectCode = objectCode;
            m_PassWord = passWord;
            m_Arguments = arguments;
            m_IsWriteAction = false;
            m_IsWriteActionWithDelegate = false;

            DelayedAction();
        }

        public void Write(string command, string objectCode, string[] arguments, string passWord)
        {
            Write(command, objectCode, arguments, passWord, false, false);
        }

        /// <summary>
        /// isWriteOnly travels into the CurrentActionFinished event args. isLastWriteItem makes a
        /// failed action report PercentDone 100 and raise ActionBreak.
        /// </summary>
        public void Write(string command, string objectCode, string[] arguments, string passWord, bool isWriteOnly, bool isLastWriteItem)
        {
            m_Command = command;
            m_ObjectCode = objectCode;
            m_PassWord = passWord;
            m_Arguments = arguments;
            m_IsWriteOnly = isWriteOnly;
            m_IsLastWriteItem = isLastWriteItem;
            m_IsWriteAction = true;
            m_IsWriteActionWithDelegate = false;
            Logger.Info("write called in 1107 layer. arguments: " + String.Join("; ", arguments));
            DelayedAction();
        }

        /// <summary>
        /// The delegate is invoked again by Communicate on each send and retry, so every attempt
        /// uses freshly computed arguments. The log line invokes it once more here. m_IsWriteAction
        /// is false, but the delegate flag alone still makes DelayedAction start a write.
        /// </summary>
        public void Write(string command, string objectCode, GetArgumentsDelegate getArguments, string passWord, bool isWriteOnly, bool isLastWriteItem)
        {
            m_Command = command;
            m_ObjectCode = objectCode;
            m_PassWord = passWord;
            m_Getarguments = getArguments;
            m_IsWriteOnly = isWriteOnly;
            m_IsLastWriteItem = isLastWriteItem;
            m_IsWriteAction = false;
            m_IsWriteActionWithDelegate = true;
            Logger.Info("write called in 1107 layer. arguments: " + String.Join("; ", getArguments.Invoke()));
            DelayedAction();
        }

        /// <summary>
        /// One-shot retry of a request that arrived while ActionDone was reporting a finished
        /// action.
        /// </summary>
        private void OnDelayWriteActionTimerTimeout(Object stateInfo)
        {
            DelayedAction();
        }

        /// <summary>
        /// While ActionDone is raising its finish events, m_IsWriteBlocked is set and the request
        /// is retried every 25 ms through the delay timer. This stops a Read or Write issued from
        /// inside a finish handler from rebuilding m_CurrentAction before ActionDone has cleared
        /// the block and reset its counters.
        /// </summary>
        private void DelayedAction()
        {
            lock (m_WriteLock)
            {
                if (m_IsWriteBlocked)
                {
                    m_DelayWriteActionTimer.Change(25, -1);
                }
                else
                {
                    if (m_IsWriteAction == true || m_IsWriteActionWithDelegate == true)
                    {
                        var writeThread = new Thread(Write) { Name = "WriteThread" };
                        writeThread.Start();
                    }
                    else
                    {
                        var readThread = new Thread(Read) { Name = "ReadThread" };
                        readThread.Start();
                    }
                }
            }
        }

        public DataStructure1107Factory GetObjectFactory()
        {
            return m_DataStructure1107Factory;
        }
        #endregion

        #region Overrides of Connection
        public override void WriteText(string sContent)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void WriteBytes(byte[] baContent)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        /// <summary>
        /// Only sets the flag. DoDisconnect reads it to skip reporting the Closed status itself.
        /// </summary>
        public override void HasModemConnection()
        {
            m_HasModemConnection = true;
        }

        public override I1107 GetInterface()
        {
            return this;
        }

        /// <summary>
        /// Any received data during an action pushes the keep-alive timer back, but only while
        /// keep-alive is enabled. Non-NUL text also counts one unit of progress.
        /// </summary>
        public override void DataReceivedEventHandler(object sender, DataReceivedEventArgs dataReceived)
        {
            if (m_CurrentAction.Action != Connection_SS.FSMMessages.Action.None)
            {
                SetKeepAliveTimer();
            }

            // A lone NUL is not counted as progress. When idle, HandleDataReceivedNone takes it as
            // the meter leaving programming mode.
            if (dataReceived.Text != '\0'.ToString(CultureInfo.InvariantCulture))
            {
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);
            }

            Logger.Info("Data received: " + ISO1155.StringPrintable(dataReceived.Text));
            switch (m_CurrentAction.Action)
            {
                case Connection_SS.FSMMessages.Action.None:
                    HandleDataReceivedNone(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.KeepAlive:
                    HandleDataReceivedKeepAlive(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.ConnectToDevice:
                    HandleDataReceivedConnectToDevice(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.BillingData:
                    HandleDataReceivedBillingData(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.ProgrammingMode:
                    HandleDataReceivedProgrammingMode(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.Write:
                    HandleDataReceivedWrite(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.Password:
                    HandleDataReceivedPassword(dataReceived);
                    break;
                case Connection_SS.FSMMessages.Action.Read:
                    HandleDataReceivedRead(dataReceived);
                    break;
                // Data arriving during a Break step is ignored. OnTimerBreak ends that step on its
                // own.
                case Connection_SS.FSMMessages.Action.Break:
                    break;
                default:
                    throw new ArgumentException(string.Format("Data received encountered an unknown action: {0} ", m_CurrentAction.Action));
            }
        }

        /// <summary>
        /// RecompileMessage collects fragments and returns null until a frame is complete; in that
        /// case the read timeout is re-armed. A complete frame with a good check is parsed and ends
        /// the step if it closes with ETX. For R6 it is acknowledged so the next block follows. A
        /// frame with a bad check is answered with NAK.
        /// </summary>
        private void HandleDataReceivedRead(DataReceivedEventArgs dataReceived)
        {
            char endChar;
            bool isHappy;
            string newMessage = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out endChar, out isHappy);

            if (newMessage != null)
            {
                if (isHappy)
                {
                    // The meter reports busy with this exact frame, and the same command is resent
                    // up to m_RetriesBusy times. With the default of 3, a fourth busy frame falls
                    // through and is parsed as data. ActionDone then sees the busy limit reached
                    // and replaces the rest of the chain with a Break.
                    if (newMessage.Equals("\x02(ERROR)\x03") && m_BusyRetries < m_RetriesBusy)
                    {
                        m_BusyRetries++;
                        Communicate();
                        SetTimer(m_TimeOutReadData);
                        Logger.Info("Error: busy while reading parameter (attempt: " + m_BusyRetries + ")");
                        return;
                    }

                    m_DataStructure1107Factory.Parse(newMessage);

                    // For commands other than R6, a block not ending in ETX sends nothing back.
                    // The timeout armed earlier stays in charge of the step.
                    if (endChar == '\x03')
                    {
                        m_CurrentAction.Success = true;
                        FireTimer();
                    }
                    else if (m_Command == "R6")
                    {
                        if (m_IsClosing)
                        {
                            Close();
                        }
                        else
                        {
                            // The NAK counter restarts once a good block is acknowledged, so the
                            // NAK limit applies to consecutive bad blocks.
                            m_CurrentAction.Nak = 0;
                            string frame = '\x06'.ToString(CultureInfo.InvariantCulture);
                            Logger.Info("writing ACK");
                            LowerLayer.WriteText(frame);
                            SetKeepAliveTimer();    
                        }
                    }

                }
                else
                {
                    string frame = '\x15'.ToString(CultureInfo.InvariantCulture);
                    // The post-increment compares the old count. NAKs go out for old values 0 to
                    // 3, so four NAKs in a row; the fifth bad block fires the timer, and
                    // OnTimerRead resends the whole command if retries remain.
                    if (m_CurrentAction.Nak++ > 3)
                    {
                        FireTimer();
                    }
                    else
                    {
                        if (m_IsClosing)
                        {
                            Close();
                        }
                        else
                        {
                            string writingNakText = string.Format("NAKs: {0}", m_CurrentAction.Nak);
                            Logger.Debug(writingNakText);
                            Logger.Info("writing NACK");
                            LowerLayer.WriteText(frame);
                            SetKeepAliveTimer();
                        }
                    }
                }
            }
            else
            {
                SetTimer(m_TimeOutReadData);
            }
        }

        /// <summary>
        /// Every chunk received while waiting for the password reply fires the timer, but only a
        /// lone ACK counts as success. Anything else leads OnTimerPassword to resend until retries
        /// run out, and ActionDone then reports the password as incorrect.
        /// </summary>
        private void HandleDataReceivedPassword(DataReceivedEventArgs dataReceived)
        {
            if (dataReceived.Text == '\x06'.ToString(CultureInfo.InvariantCulture))
            {
                m_CurrentAction.Success = true;
            }

            FireTimer();
        }

        /// <summary>
        /// A pending close takes priority over any reply. A lone ACK or NAK ends the write step as
        /// success or failure; after a NAK, OnTimerWrite resends while retries remain. Any other
        /// complete frame is parsed and passed on at once through DataMessageReceived.
        /// </summary>
        private void HandleDataReceivedWrite(DataReceivedEventArgs dataReceived)
        {
            if (m_IsClosing)
            {
                Close();
                return;
            }

            char endChar;
            bool isHappy;
            string newMessage = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out endChar, out isHappy);

            if (newMessage != null)
            {
                if (newMessage == '\x06'.ToString(CultureInfo.InvariantCulture))
                {
                    m_CurrentAction.Success = true;
                    FireTimer();
                }
                else if (newMessage == '\x15'.ToString(CultureInfo.InvariantCulture))
                {
                    m_CurrentAction.Success = false;
                    FireTimer();
                }
                else
                {
                    m_DataStructure1107Factory.Parse(newMessage);

                    var args = new DataMessageReceivedEventArgs(m_DataStructure1107Factory.Items);
                    OnDataMessageReceived(args);

                    if (endChar == '\x03')
                    {
                        // An ETX frame containing "ER" fails the step. Retries is set to 100 so
                        // that OnTimerWrite's check against m_RetriesReadData (default 3) fails
                        // and the action ends instead of retrying.
                        if (newMessage.Contains("ER"))
                        {
                            m_CurrentAction.Success = false;
                            m_CurrentAction.Retries = 100;
                        }
                        else
                        {
                            m_CurrentAction.Success = true;
                        }   
                        FireTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Any complete reply ends the step, but success and m_InProgrammingMode need both a good
        /// check and an ETX end. A later Read or Write while the flag is set skips the connect,
        /// programming-mode and password steps.
        /// </summary>
        private void HandleDataReceivedProgrammingMode(DataReceivedEventArgs dataReceived)
        {
            char endChar;
            bool isHappy;
            string newMessage = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out endChar, out isHappy);

            if (newMessage != null)
            {
                if (isHappy && endChar == '\x03')
                {
                    m_CurrentAction.Success = true;
                    m_InProgrammingMode = true;
                }
                FireTimer();
            }
            else
            {
                SetTimer(m_TimeOutReadData);
            }
        }

        /// <summary>
        /// Success follows the check result even for incomplete fragments. A valid frame is parsed
        /// and ends the step. An invalid one aborts the current chain and restarts the whole
        /// billing read. Because of the post-increment, the counter values 0, 1 and 2 give three
        /// restarts; the fourth invalid frame resets the counter and raises ReadBillingDataError.
        /// </summary>
        private void HandleDataReceivedBillingData(DataReceivedEventArgs dataReceived)
        {
            bool isHappy;
            char endChar;
            string newMessage = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out endChar, out isHappy);

            m_CurrentAction.Success = isHappy;

            if (newMessage != null)
            {
                Logger.Info(newMessage);
                if (isHappy)
                {
                    m_DataStructure1107Factory.Parse(newMessage);
                    FireTimer();
                    Logger.Info("BCC Valid");
                    return;
                }
                Logger.Info("BCC Invalid");
                AbortAction();

                if (m_ReadBillingDataRetries++ < 3)
                {
                    ReadBillingData();
                    return;
                }

                m_ReadBillingDataRetries = 0;
                OnReadBillingDataError();
                return;
            }

            // A fragment with no complete frame yet only extends the wait.
            SetTimer(m_TimeOutReadBillingData);
        }

        /// <summary>
        /// Chunks are appended and the whole text is rechecked each time, because the ident can
        /// arrive split. The timer is not fired here, so a successful connect finishes only when
        /// the wait for the last sent command elapses.
        /// </summary>
        private void HandleDataReceivedConnectToDevice(DataReceivedEventArgs dataReceived)
        {
            m_CurrentAction.Text += dataReceived.Text;
            m_CurrentAction.Success = CheckId(m_CurrentAction.Text);
        }

        /// <summary>
        /// On a matching ident, the keep-alive time-out timer is cancelled and a break is sent.
        /// Then any steps that Read, Write, ReadBillingData or StartDiscoverDevice appended to the
        /// keep-alive action run through DoExecute. Otherwise the shared action object is reset to
        /// idle.
        /// </summary>
        private void HandleDataReceivedKeepAlive(DataReceivedEventArgs dataReceived)
        {
            m_CurrentAction.Text += dataReceived.Text;
            m_CurrentAction.Success = CheckId(m_CurrentAction.Text);
            if (m_CurrentAction.Success)
            {
                m_KeepAliveTimeOutTimer.Change(-1, -1);
                DoBreak();
                if (m_CurrentAction.NextAction != null)
                {
                    string countText = string.Format("next action is {0}", m_CurrentAction.NextAction.Action);
                    Logger.Info(countText);
                    m_CurrentAction = m_CurrentAction.NextAction;
                    DoExecute(null);
                }
                else
                {
                    m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;
                    m_CurrentAction.Text = "";
                    m_CurrentAction.Success = false;
                }
                // A successful answer clears the count of unanswered keep-alive idents.
                m_KeepAliveRetries = 0;
            }
        }

        private void HandleDataReceivedNone(DataReceivedEventArgs dataReceived)
        {
            string dataReceivedText = string.Format("Data received while action == none. Data: {0}", ISO1155.StringPrintable(dataReceived.Text));
            Logger.Info(dataReceivedText);
            if (dataReceived.Text == '\0'.ToString(CultureInfo.InvariantCulture))
            {
                m_InProgrammingMode = false;
            }
        }

        /// <summary>
        /// One-shot: a period of -1 disables repetition. SetTimer(-1) stops the action timer
        /// altogether.
        /// </summary>
        private void SetTimer(int timeOut)
        {
            m_CurrentActionTimer.Change(timeOut, -1);
        }

        /// <summary>
        /// The 25 ms delay hands the next step to the timer thread instead of running it on the
        /// thread that delivered the data.
        /// </summary>
        private void FireTimer()
        {
            m_CurrentActionTimer.Change(25, -1);
        }

        /// <summary>
        /// A period of 0 makes the timer one-shot. Each call pushes the next keep-alive ident
        /// m_TimeOutKeepAlive milliseconds into the future, so it is only sent after a quiet spell.
        /// </summary>
        private void SetKeepAliveTimer()
        {
            if (m_IsKeepAliveEnabled)
            {
                m_KeepAliveTimer.Change(m_TimeOutKeepAlive, 0);
            }
        }

        /// <summary>
        /// Sends the ident only when no action is running, then re-arms itself. While keep-alive
        /// stays enabled, idents keep going out at that interval.
        /// </summary>
        private void OnKeepAliveTimerTimeout(Object stateInfo)
        {
            if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.None)
            {
                m_CurrentAction.Action = Connection_SS.FSMMessages.Action.KeepAlive;
                Logger.Info("writing 1107 ident for keep alive");
                string deviceAddress = GetDeviceAddress();
                string ident = "/?" + deviceAddress + "!\r\n";
                // Armed before the write, as the File layer answers inside it: if the ident gets no
                // answer within m_TimeOut1107Request, the time-out timer below counts a retry.
                m_KeepAliveTimeOutTimer.Change(m_TimeOut1107Request, 0);
                LowerLayer.WriteText(ident);
            }

            SetKeepAliveTimer();
        }

        /// <summary>
        /// Each unanswered ident counts one retry. With m_RetriesKeepAlive at 3, the counter
        /// reaches 4 on the fourth miss, raising error 103 and disconnecting. Below the limit, the
        /// action is reset to None and the keep-alive timer fires after 1 ms to send the ident
        /// again.
        /// </summary>
        private void OnKeepAliveTimeOutTimerTimeout(Object stateInfo)
        {
            m_KeepAliveRetries++;
            if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.KeepAlive &&
                m_KeepAliveRetries > m_RetriesKeepAlive)
            {
                OnErrorOccured(new Shared.Infra.ErrorEventArgs(103, null));
                DisconnectFromDevice();
                return;
            }

            m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;
            m_KeepAliveTimer.Change(1, 0);
        }

        /// <summary>
        /// Each per-action handler either resends and re-arms the timer, or calls ActionDone once
        /// success is set or retries are exhausted.
        /// </summary>
        private void OnCurrentActionTimerTimeout(Object stateInfo)
        {
            switch (m_CurrentAction.Action)
            {
                case Connection_SS.FSMMessages.Action.ConnectToDevice:
                    OnTimerConnectToDevice();
                    break;
                case Connection_SS.FSMMessages.Action.BillingData:
                    OnTimerBillingData();
                    break;
                case Connection_SS.FSMMessages.Action.Read:
                    OnTimerRead();
                    break;
                case Connection_SS.FSMMessages.Action.Write:
                    OnTimerWrite();
                    break;
                case Connection_SS.FSMMessages.Action.ProgrammingMode:
                    OnTimerProgrammingMode();
                    break;
                case Connection_SS.FSMMessages.Action.Password:
                    OnTimerPassword();
                    break;
                case Connection_SS.FSMMessages.Action.Break:
                    OnTimerBreak();
                    break;
                default:
                    Connection.loggerCtx.Error("OnConnectionTimerTimeout: unsupported action");
                    break;
            }
        }

        /// <summary>
        /// Lower-layer errors drop the running action: keep-alive stops, the action is set to None,
        /// and fire(3) is called (the same input Close uses). Listeners are then told to clear
        /// values and hide controls before the error itself is forwarded.
        /// </summary>
        public override void ErrorEventHandler(Object sender, ErrorEventArgs e)
        {
            Logger.Fatal(string.Format(ErrorText.GetStringByID(e.ID, e.Args)));

            Logger.Fatal("Error received from lower layer, aborting current action");

            StopKeepAlive();

            m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;

            fire(3);

            OnCleanUpMeterObjectValue();
            OnHideActionControls();
            OnErrorOccured(e);
        }

        /// <summary>
        /// Each status becomes a CommunicationUpdate with PercentDone 1. Closed and
        /// ReadyForCommunication also set the layer status, and ReadyForCommunication starts
        /// keep-alive. Closed calls fire(13) and raises MeterDisconnected. Closing stops
        /// keep-alive.
        /// </summary>
        public override void StatusChangedEventHandler(Object sender, Status status)
        {
            var args = new CommunicationUpdateEventArgs { Success = false, PercentDone = 1 };
            switch (status)
            {
                case Status.Closed:
                    m_LayerStatus = Status.ReadyForCommunication;
                    args.Action = "Closed";
                    args.Success = true;
                    fire(13);
                    OnMeterDisconnected();
                    break;
                case Status.Opening:
                    args.Action = "Opening";
                    break;
                case Status.ReadyForCommunication:
                    m_LayerStatus = Status.ReadyForCommunication;
                    InitializeKeepAlive();
                    args.Action = "Open";
                    args.Success = true;
                    break;
                case Status.Transmitting:
                    args.Action = "Transmitting";
                    break;
                case Status.Closing:
                    args.Action = "Closing";
                    StopKeepAlive();
                    break;
            }

            OnCommunicationUpdate(args);
        }

        /// <summary>
        /// Retries of 10000 is above any configured retry limit, so the next timer tick ends the
        /// step as a failure instead of resending.
        /// </summary>
        private void AbortAction()
        {
            m_CurrentAction.Success = false;
            m_CurrentAction.Retries = 10000;
            m_CurrentAction.args.PercentDone = 100;
            m_CurrentAction.args.Success = false;
            FireTimer();
        }

        /// <summary>
        /// Open and Close share m_ThisLock with the request builders, so fire is never called from
        /// two of them at once.
        /// </summary>
        public override void Open()
        {
            lock (m_ThisLock)
            {
                fire(0);
            }
        }

        public override void Close()
        {
            lock (m_ThisLock)
            {
                fire(3);
            }
        }
        #endregion

        #region Communication

        /// <summary>
        /// If a keep-alive ident is still waiting for its answer, the connect and billing steps are
        /// appended behind it and start from HandleDataReceivedKeepAlive. Otherwise they replace
        /// the current action.
        /// </summary>
        private void ReadBillingData()
        {
            lock (m_ThisLock)
            {
                m_ActionIsReadOrWrite = true;
                if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.KeepAlive)
                {
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty));
                }
                else
                {
                    m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty);
                }
                m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.BillingData, string.Empty));
                    
                fire(4);
            }
        }

        /// <summary>
        /// After a successful connect removed the wake-up command, it is put back in front. The
        /// enumerator is renewed so the next connect sends the wake-up string first.
        /// </summary>
        public override void DoConnect()
        {
            if (m_ConnectionCommandInfoTable.Count > 0 && !m_ConnectionCommandInfoTable[0].Command.Equals("1\r\n"))
            {
                m_ConnectionCommandInfoTable.Insert(0, new CommandInfo("1\r\n", m_PauseWakeUp));
                m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();
            }

            m_KeepAliveRetries = 0;
            m_BusyRetries = 0;
            StatusChangedEventHandler(this, Status.Opening);
            fire(1);
            LowerLayer.Open();
        }

        /// <summary>
        /// A pending close consumes the flag and closes. Neither success nor failure handling runs,
        /// so the remaining chain is not followed.
        /// </summary>
        private void OnCurrentActionFinished(bool success, Connection_SS.FSMMessages.Action action)
        {
            if (m_IsClosing)
            {
                m_IsClosing = false;
                Close();
            }
            else
            {
                if (success)
                {
                    OnCurrentActionSucces();
                }
                else
                {
                    OnCurrentActionFailure(action);
                }   
            }
        }

        /// <summary>
        /// Reports a failed read or write once per chain, as UnablToConnect when the failing step
        /// was the connect. Items parsed so far are still delivered before the factory is cleared.
        /// Any NextAction is still started, for example the Break that ActionDone appends after a
        /// wrong password.
        /// </summary>
        private void OnCurrentActionFailure(Connection_SS.FSMMessages.Action action)
        {
            if (m_ActionIsReadOrWrite)
            {
                m_ActionIsReadOrWrite = false;
                OnReadOrWriteFinished(action == Connection_SS.FSMMessages.Action.ConnectToDevice ? 
                    ReadOrWriteResult.UnablToConnect : ReadOrWriteResult.NotOk);
            }

            var args = new DataMessageReceivedEventArgs(m_DataStructure1107Factory.Items);
            OnDataMessageReceived(args);

            m_CurrentAction.args.Success = false;
            if (m_IsLastWriteItem == true)
            {
                m_CurrentAction.args.PercentDone = 100;
                OnActionBreak();
            }
            m_DataStructure1107Factory.Initialize();
            OnCommunicationUpdate(m_CurrentAction.args);
            Logger.Error("Current action failed.");

            if (m_CurrentAction.NextAction != null)
            {
                string countText = string.Format("next action is {0}", m_CurrentAction.NextAction.Action);
                Logger.Info(countText);
                m_CurrentAction = m_CurrentAction.NextAction;
                fire(4);
            }
        }

        /// <summary>
        /// Moves to the next step, or at the end of the chain reports Ok (once, guarded by
        /// m_ActionIsReadOrWrite). It then delivers all parsed items and clears the factory for the
        /// next request.
        /// </summary>
        private void OnCurrentActionSucces()
        {
            m_CurrentAction.args.Success = true;
            m_CurrentAction.args.PercentDone = 100;
            OnCommunicationUpdate(m_CurrentAction.args);

            if (m_CurrentAction.NextAction != null)
            {
                string countText = string.Format("next action is {0}", m_CurrentAction.NextAction.Action);
                Logger.Info(countText);
                m_CurrentAction = m_CurrentAction.NextAction;
                fire(4);
            }
            else
            {
                Logger.Info("No more actions, we're done!");

                if (m_ActionIsReadOrWrite)
                {
                    m_ActionIsReadOrWrite = false;
                    OnReadOrWriteFinished(ReadOrWriteResult.Ok);
                }

                var args = new DataMessageReceivedEventArgs(m_DataStructure1107Factory.Items);
                OnDataMessageReceived(args);

                m_DataStructure1107Factory.Initialize();
            }
        }

        /// <summary>
        /// Drops any queued steps and waits a second before closing the lower layer. With a modem
        /// connection it returns before reporting Closed, and m_HasModemConnection is only cleared
        /// on the non-modem path.
        /// </summary>
        public override void DoDisconnect()
        {
            StopKeepAlive();
            StatusChangedEventHandler(this, Status.Closing);
            m_CurrentAction.NextAction = null;

            Thread.Sleep(1000);
            m_IsClosing = false;

            LowerLayer.Close();

            if (m_HasModemConnection)
            {
                return;
            }

            StatusChangedEventHandler(this, Status.Closed);
            m_HasModemConnection = false;
        }

        /// <summary>
        /// Copies the configured switch into the runtime flag first, so a later SetKeepAliveTimer
        /// can arm the timer even when the layer is not ready yet.
        /// </summary>
        public override void InitializeKeepAlive()
        {
            m_IsKeepAliveEnabled = m_EnableKeepAlive;
            if (m_LayerStatus != Status.ReadyForCommunication)
            {
                return;
            }
            Logger.Info("The framework is ready for communication");
            Logger.Info("Initializing KeepAlive");
            SetKeepAliveTimer();
        }

        /// <summary>
        /// Also sets the action to None, so a keep-alive reply that arrives later is handled as
        /// idle data.
        /// </summary>
        private void StopKeepAlive()
        {
            m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;
            m_IsKeepAliveEnabled = false;
            m_KeepAliveTimer.Change(-1, -1);
            m_KeepAliveTimeOutTimer.Change(-1, -1);
        }

        public override void DoKeepAlive()
        {
        }

        /// <summary>
        /// Keep-alive is switched off for the action, so SetKeepAliveTimer calls inside the
        /// handlers do nothing until InitializeKeepAlive runs again. The 25 ms timer then sends the
        /// step's first request, with Success false and Retries at their starting values.
        /// </summary>
        public override void DoExecute(Object p)
        {
            m_IsKeepAliveEnabled = false;

            m_CurrentAction.args.PercentDone++;
            OnCommunicationUpdate(m_CurrentAction.args);
            OnCurrentActionStarted(m_CurrentAction.Action);

            FireTimer();
        }

        public override void DoReconnect()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void DoInitialize()
        {
        }

        public override void DoFireEvent(int p)
        {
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
        /// A discovery is a connect followed by a break. m_IsMeterDiscovery is cleared when the
        /// connect step ends, whatever its result.
        /// </summary>
        private void StartDiscoverDevice()
        {
            lock (m_ThisLock)
            {
                m_IsMeterDiscovery = true;
                if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.KeepAlive)
                {
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty));
                }
                else
                {
                    m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty);
                }
                m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Break, string.Empty));
                
                fire(4);
            }
        }

        # endregion

        #region Event Methods

        private void OnReadBillingDataError()
        {
            ReadBillingDataError?.Invoke();
        }

        private void OnActionBreak()
        {
            ActionBreak?.Invoke();
        }

        private void OnCurrentActionFinished(Connection_SS.FSMMessages.Action action, bool success)
        {
            if (CurrentActionFinished == null)
            {
                return;
            }

            var args = new CurrentActionEventArgs(action, success, m_IsWriteOnly);
            CurrentActionFinished(this,args);
        }

        private void OnCurrentActionStarted(Connection_SS.FSMMessages.Action action)
        {
            if (CurrentActionStarted == null)
            {
                return;
            }

            var args = new CurrentActionEventArgs(action, false);
            CurrentActionStarted(this, args);
        }

        private void OnMeterDisconnected()
        {
            MeterDisconnected?.Invoke();
        }

        private void OnReadOrWriteFinished(ReadOrWriteResult result)
        {
            ReadOrWriteFinished?.Invoke(result);
        }

        private void OnMeterConnected(string ident)
        {
            MeterConnected?.Invoke(this, new MeterConnectedEventArgs(ident));
        }

        protected virtual void OnDataMessageReceived(DataMessageReceivedEventArgs e)
        {
            DataMessageReceived?.Invoke(this, e);
        }

        protected virtual void OnCommunicationUpdate(CommunicationUpdateEventArgs e)
        {
            CommunicationUpdate?.Invoke(this, e);
        }

        protected virtual void OnErrorOccured(ErrorEventArgs e)
        {
            ErrorReceived?.Invoke(this, e);
        }

        protected virtual void OnModeCPasswordIncorrect()
        {
            ModeCPasswordIncorrect?.Invoke();
        }

        protected virtual void OnCleanUpMeterObjectValue()
        {
            CleanUpMeterObjectValue?.Invoke();
        }

        #endregion Event Hanlders

        #region Private methods

        private void Read()
        {
            lock (m_ThisLock)
            {
                m_ActionIsReadOrWrite = true;

                if (m_InProgrammingMode)
                {
                    m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.Read, string.Empty);
                }
                else
                {
                    if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.KeepAlive)
                    {
                        m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty));
                    }
                    else
                    {
                        m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty);
                    }
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.ProgrammingMode, string.Empty));
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Password, string.Empty));
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Read, string.Empty));
                }

                if (m_IsLastItem == true)
                {
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Break, string.Empty));
                }

                fire(4);
            }
        }

        private void Write()
        {
            lock (m_ThisLock)
            {
                m_ActionIsReadOrWrite = true;
                
                if (m_InProgrammingMode)
                {
                    m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, string.Empty);
                }
                else
                {
                    if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.KeepAlive)
                    {
                        m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty));
                    }
                    else
                    {
                        m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.ConnectToDevice, string.Empty);
                    }
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.ProgrammingMode, string.Empty));
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Password, string.Empty));
                    m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Write, string.Empty));
                }

                fire(4);
            }
        }
        
        /// <summary>
        /// Frames the command as SOH, command, STX, content, ETX, followed by the check character
        /// that ISO1155.StringBCC computes over the whole framed text. For example,
        /// Communicate("P1", "(x)") sends SOH P1 STX (x) ETX and then the check character.
        /// </summary>
        private void Communicate(string command, string content)
        {
            string message = ((char)ISO1155.AsciiSet.SOH) + command + ((char)ISO1155.AsciiSet.STX) + content + ((char)ISO1155.AsciiSet.ETX);
            int bcc = ISO1155.StringBCC(message);
            Logger.Info("Sending command: " + command);
            LowerLayer.WriteText(message + ((char)bcc).ToString());
            SetKeepAliveTimer();
        }

        /// <summary>
        /// Builds object code, arguments joined by ';', and password, each in brackets. For
        /// example, object code "ABC", arguments ["a", "b"] and password "x" give "ABC(a;b)(x)".
        /// Null arguments give "()".
        /// </summary>
        private void Communicate()
        {
            string[] args = m_IsWriteActionWithDelegate ? m_Getarguments.Invoke() : m_Arguments;
                
            string arguments = args == null ? "" : String.Join(";", args);
            string password = "(" + m_PassWord + ")";
            Communicate(m_Command, m_ObjectCode + "(" + arguments + ")" + password);
        }

        /// <summary>
        /// Ends whatever action is current as a success, after the break has been sent.
        /// </summary>
        private void SendBreak()
        {
            DoBreak();
            m_CurrentAction.Success = true;
            ActionDone();
        }

        /// <summary>
        /// Matches anywhere in the accumulated text: '/', then KAM or WIG, the digit 5, one to
        /// sixteen word characters and CRLF, for example "/KAM5ABC\r\n". Because connect text is
        /// rechecked on every chunk, MeterConnected is raised again for each chunk after the first
        /// match.
        /// </summary>
        internal bool CheckId(string ident)
        {
            var completeIdentRE = new Regex(@"/(KAM|WIG)5(?<MeterInfo>\w{1,16})\r\n");
            Match m = completeIdentRE.Match(ident);
            if (m.Success)
            {
                OnMeterConnected(m.Value);
            }
            return m.Success;
        }

        private void OnTimerConnectToDevice()
        {
            SetKeepAliveTimer();
            // Retries counts single commands sent. Dividing by the table size gives full passes,
            // so with two commands and a limit of 5, Retries 0 to 9 send, and at 10 (10/2 = 5) the
            // step ends.
            if (!m_CurrentAction.Success && m_CurrentAction.Retries/m_ConnectionCommandInfoTable.Count < m_Retries1107Request)
            {
                m_CurrentAction.Retries++;
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);

                bool next = m_ConnectionCommandInfos.MoveNext();
                // At the end of the table a fresh enumerator restarts from the first command.
                if (!next)
                {
                    m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();
                    next = m_ConnectionCommandInfos.MoveNext();
                }
                if (next && m_ConnectionCommandInfos.Current != null)
                {
                    string message = m_ConnectionCommandInfos.Current.Command;
                    LowerLayer.WriteText(message);
                    SetTimer(m_ConnectionCommandInfos.Current.Timeout);    
                }
                else
                {
                    throw new Exception("1107: unable to get commandinfo");
                }
            }
            else
            {
                if (m_IsMeterDiscovery) m_IsMeterDiscovery = false;
                // On success the first command (normally the wake-up) is dropped, keeping at least
                // one entry. Later connects without a DoConnect in between then send only the
                // ident.
                if (m_CurrentAction.Success && m_ConnectionCommandInfoTable.Count > 1)
                {
                    m_ConnectionCommandInfoTable.RemoveAt(0);
                    m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();
                }
                ActionDone();
            }
        }

        private void OnTimerBillingData()
        {
            // Each retry sends the request string below and waits m_TimeOutReadBillingData for the
            // reply, up to m_RetriesReadBillingData times.
            if (!m_CurrentAction.Success && 
                m_CurrentAction.Retries < m_RetriesReadBillingData)
            {
                m_CurrentAction.Retries++;
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);
                LowerLayer.WriteText("\x06" + "050\r\n");
                SetKeepAliveTimer();
                SetTimer(m_TimeOutReadBillingData);
            }
            else
            {
                ActionDone();
            }
        }

        private void OnTimerBreak()
        {
            DoBreak();
            m_CurrentAction.Success = true;
            ActionDone();
        }

        /// <summary>
        /// Raises ActionBreak before sending the break frame. DoBreakWithoutNotify clears
        /// m_InProgrammingMode, so the next Read or Write builds the full connect chain again.
        /// </summary>
        private void DoBreak()
        {
            OnActionBreak();
            DoBreakWithoutNotify();
        }

        private void DoBreakWithoutNotify()
        {
            m_InProgrammingMode = false;
            string message = "\x01" + "B0" + "\x03" + "q"; // B0
            LowerLayer.WriteText(message);
            // Blocks the calling thread, which may be a timer or receive thread, for m_PauseBreak
            // milliseconds after the break is written.
            Thread.Sleep(m_PauseBreak);
            SetKeepAliveTimer();
        }

        private void OnTimerRead()
        {
            // Each retry resends the whole stored command through Communicate and waits
            // m_TimeOutReadData.
            if (!m_CurrentAction.Success && m_CurrentAction.Retries < m_RetriesReadData)
            {
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);
                m_CurrentAction.Retries++;
                Communicate();
                SetTimer(m_TimeOutReadData);
            }
            else
            {
                ActionDone();
            }
        }

        private void OnTimerWrite()
        {
            // Write retries share m_RetriesReadData and m_TimeOutReadData with reads.
            if (!m_CurrentAction.Success && m_CurrentAction.Retries < m_RetriesReadData)
            {
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);
                m_CurrentAction.Retries++;
                Communicate();
                SetTimer(m_TimeOutReadData);
            }
            else
            {
                ActionDone();
            }
        }

        private void OnTimerProgrammingMode()
        {
            // Programming mode also uses the read-data retry count and timeout.
            if (!m_CurrentAction.Success && m_CurrentAction.Retries < m_RetriesReadData)
            {
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);
                m_CurrentAction.Retries++;
                string message = "\x06" + "051\r\n"; // Programming mode
                LowerLayer.WriteText(message);
                SetKeepAliveTimer();
                SetTimer(m_TimeOutReadData);
            }
            else
            {
                ActionDone();
            }
        }

        private void OnTimerPassword()
        {
            if (!m_CurrentAction.Success && m_CurrentAction.Retries < m_RetriesReadData)
            {
                m_CurrentAction.args.PercentDone++;
                OnCommunicationUpdate(m_CurrentAction.args);
                m_CurrentAction.Retries++;
                // The password step sends ModeCPassword. The per-call password from Read or Write
                // is sent separately inside Communicate's content.
                Communicate("P1", "(" + ModeCPassword + ")");
                SetTimer(m_TimeOutReadData);
            }
            else
            {
                ActionDone();
            }
        }

        private void OnHideActionControls()
        {
            if (HideActionControls != null)
            {
                HideActionControls();
            }
        }

        /// <summary>
        /// Stops the action timer, then captures the action and its result before fire(8) and the
        /// finish handlers replace m_CurrentAction. A wrong password, or the busy limit being
        /// reached, replaces the rest of the chain with a single Break. Requests are held back by
        /// m_IsWriteBlocked while the internal chain handler and then the public
        /// CurrentActionFinished event run.
        /// </summary>
        private void ActionDone()
        {
            SetTimer(-1);
            var countText = string.Format("{0}: {1}", m_CurrentAction.Action, m_CurrentAction.Success ? "success" : "failure");
            Logger.Info(countText);

            var action = m_CurrentAction.Action;

            bool success = m_CurrentAction.Success;

            bool hasModeCPasswordIncorrect = m_CurrentAction.Action == Connection_SS.FSMMessages.Action.Password &&
                                                   !m_CurrentAction.Success;
            bool hasReachedBusyRetryMax = m_BusyRetries >= m_RetriesBusy;

            if (hasModeCPasswordIncorrect || hasReachedBusyRetryMax)
            {
                m_CurrentAction.NextAction = new ActionInformation(Connection_SS.FSMMessages.Action.Break, string.Empty);

                if (hasModeCPasswordIncorrect)
                {
                    OnModeCPasswordIncorrect();
                }      
            }
            lock (m_WriteLock)
            {
                m_IsWriteBlocked = true;
            }

            fire(8);
            OnCurrentActionFinished(m_CurrentAction.Success, action);
            OnCurrentActionFinished(action, success);

            lock (m_WriteLock)
            {
                m_IsWriteBlocked = false;
            }

            // The busy counter restarts for every step, so the busy limit applies per step.
            m_BusyRetries = 0;
        }

        #endregion

        #region Logging
        /// <summary>
        /// Turns each control character and the space into a bracketed name for readable logs. The
        /// "[LF]" marker this produces is what LogCommandHuge splits on.
        /// </summary>
        private static String ReplaceSpecialChars(String input)
        {
            string acknowledge = '\x06'.ToString();
            string negative = '\x15'.ToString();
            string enquiry = '\x05'.ToString();
            string start = '\x01'.ToString();
            string text = '\x02'.ToString();
            string end = '\x03'.ToString();
            string transmit = '\x04'.ToString();
            string nullX = '\0'.ToString();
            string delete = '\x7F'.ToString();

            return input.Replace(nullX, "[NULL]").Replace(start, "[SOH]").Replace(text, "[STX]").Replace(end, "[ETX]").Replace(transmit, "[EOT]")
            .Replace(enquiry, "[ENQ]").Replace(acknowledge, "[ACK]").Replace('\x07'.ToString(), "[BEL]")
            .Replace('\x08'.ToString(), "[BS]").Replace('\t'.ToString(), "[TAB]").Replace('\n'.ToString(), "[LF]")
            .Replace('\x0B'.ToString(), "[VT]").Replace('\x0C'.ToString(), "[FF]").Replace('\r'.ToString(), "[CR]")
            .Replace('\x0E'.ToString(), "[SO]").Replace('\x0F'.ToString(), "[SI]").Replace('\x10'.ToString(), "[DLE]").Replace('\x11'.ToString(), "[DC1]").Replace('\x12'.ToString(), "[DC2]")
            .Replace('\x13'.ToString(), "[DC3]").Replace('\x14'.ToString(), "[DC4]").Replace(negative, "[NAK]")
            .Replace('\x16'.ToString(), "[SYN]").Replace('\x17'.ToString(), "[ETB]").Replace('\x18'.ToString(), "[CAN]")
            .Replace('\x19'.ToString(), "[EM]").Replace('\x1A'.ToString(), "[SUB]").Replace('\x1B'.ToString(), "[ESC]")
            .Replace('\x1C'.ToString(), "[FS]").Replace('\x1D'.ToString(), "[GS]").Replace('\x1E'.ToString(), "[RS]")
            .Replace('\x1F'.ToString(), "[US]").Replace(' '.ToString(), "[SPACE]").Replace(delete, "[DEL]");
        }

        /// <summary>
        /// Logs a long frame one line at a time, splitting at each line-feed marker and re-adding
        /// it to every part except the last. Empty parts are dropped. The "hh" format gives a
        /// 12-hour clock.
        /// </summary>
        private static void LogCommandHuge(string command, bool isReceived)
        {
            List<string> splittedCommand = ReplaceSpecialChars(command).Split(new[] { "[LF]" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string received = isReceived ? "RECEIVED" : "SENT";

            while (splittedCommand.Count > 1)
            {
                string firstPart = splittedCommand.First();
                splittedCommand = splittedCommand.Skip(1).ToList();
                Logger.Info(DateTime.Now.ToString("hh:mm:ss") + " debugcommunicationLogger: " + received + ":" + firstPart + "[LF]");
            }
            Logger.Info(DateTime.Now.ToString("hh:mm:ss") + " debugcommunicationLogger: " + received + ":" + splittedCommand.Last());
        }

        private static void LogCommand(string command, bool isReceived)
        {
            string convertedcommand = ReplaceSpecialChars(command);
            string received = isReceived ? "RECEIVED" : "SENT";
            Logger.Info(DateTime.Now.ToString("hh:mm:ss") + " debugcommunicationLogger: " + received + ":" + convertedcommand);
        }
        #endregion Logging

        #region Fields
        /// <summary>
        /// Ensures ReadOrWriteFinished is raised once per read, write or billing chain. Whichever
        /// of the success and failure paths reports first clears it.
        /// </summary>
        private bool m_ActionIsReadOrWrite;
        private string[] m_Arguments;
        private GetArgumentsDelegate m_Getarguments;
        private readonly List<CommandInfo> m_ConnectionCommandInfoTable;
        /// <summary>
        /// A struct copy of the table's enumerator that keeps the position between connect
        /// attempts.
        /// </summary>
        private List<CommandInfo>.Enumerator m_ConnectionCommandInfos;
        private readonly Timer m_CurrentActionTimer;
        /// <summary>
        /// The running step. Its NextAction links form the queue of steps that follow.
        /// </summary>
        private ActionInformation m_CurrentAction;
        private readonly DataStructure1107Factory m_DataStructure1107Factory = new DataStructure1107Factory();
        private readonly string m_DeviceAddress;
        private readonly string m_DeviceAddressMeterTypeGroup;
        private readonly Timer m_KeepAliveTimeOutTimer;
        private readonly Timer m_KeepAliveTimer;
        private readonly Timer m_DelayWriteActionTimer;
        private readonly MessageRecompiler m_MessageRecompiler = new MessageRecompiler();
        private readonly int m_PauseBreak;
        private readonly int m_PauseWakeUp;
        private readonly int m_Retries1107Request;
        private readonly int m_RetriesReadBillingData;
        private readonly int m_RetriesReadData;
        private readonly int m_RetriesKeepAlive;
        private readonly int m_RetriesBusy;
        private readonly bool m_EnableKeepAlive;
        private readonly int m_TimeOut1107Request;
        private readonly int m_TimeOutReadBillingData;
        private readonly int m_TimeOutReadData;
        private readonly int m_TimeOutKeepAlive;
        private readonly object m_ThisLock = new object();
        private readonly object m_WriteLock = new object();
        /// <summary>
        /// Set when the programming-mode step succeeds, and cleared by a break or by a lone NUL
        /// received while idle.
        /// </summary>
        private bool m_InProgrammingMode;
        /// <summary>
        /// Set by a deferred disconnect or break. It is consumed by OnCurrentActionFinished and
        /// DoDisconnect, and checked by the read and write handlers.
        /// </summary>
        private bool m_IsClosing;
        private bool m_IsKeepAliveEnabled;
        private bool m_IsLastItem;
        private bool m_IsMeterDiscovery;
        private bool m_IsWriteOnly;
        private bool m_IsLastWriteItem;
        private int m_KeepAliveRetries;
        private int m_BusyRetries;
        private Status m_LayerStatus = Status.Closed;
        private bool m_HasModemConnection;
        /// <summary>
        /// Guarded by m_WriteLock. While true, DelayedAction postpones new requests in 25 ms steps.
        /// </summary>
        private bool m_IsWriteBlocked;
        private bool m_IsWriteAction;
        private bool m_IsWriteActionWithDelegate;
        /// <summary>
        /// Counts billing-data restarts after bad frames. It is only cleared when the restart limit
        /// is reached.
        /// </summary>
        private int m_ReadBillingDataRetries;
        private int m_RetriesReadLoadProfile;
        private string m_Command = string.Empty;
        private string m_ObjectCode = string.Empty;
        private string m_PassWord = string.Empty;
        private int m_TimeOutAck;
        private int m_TimeOutPassword;
        private int m_TimeOutReadLoadProfile;
        private static readonly ILog Logger = log4net.LogManager.GetLogger("1107");
        #endregion

    }
}
