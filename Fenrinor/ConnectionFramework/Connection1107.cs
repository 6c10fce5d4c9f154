/*
 * Runs a serial request-and-reply dialogue with a meter on top of a lower connection layer,
 * turning public read, write, billing-data, discovery and break requests into chains of
 * ActionInformation steps. Each public request starts a thread that builds the chain under the
 * shared lock and fires Execute into the Connection_SS state machine; DoExecute arms
 * m_CurrentActionTimer, whose callback dispatches on the current action to an OnTimer method that
 * sends a request and arms a timeout. Incoming data passes through DataReceivedEventHandler to a
 * matching HandleDataReceived method, which records success and fires the timer early, so the
 * OnTimer method ends the step through ActionDone and the chain moves on. A separate keep-alive
 * timer re-sends the identification request while the link is idle. m_CurrentAction is shared by
 * all these threads and timer callbacks.
 */
using System;
using System.Collections;
using Fenrinor.ConnectionFramework.Events;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fenrinor.Business.DataModel;
using System.Text.RegularExpressions;
using System.Threading;
using Fenrinor.Infra;
using log4net;
using ErrorEventArgs = Fenrinor.Infra.ErrorEventArgs;

namespace Fenrinor.ConnectionFramework
{
	internal class Connection1107 : Connection, I1107
	{
		/// <summary>
		/// Collects parsed reply items across a whole chain; it is published and re-initialized
		/// only when the chain ends, on success or failure.
		/// </summary>
		private readonly DataStructure1107Factory m_DataStructure1107Factory = new DataStructure1107Factory();
		private readonly MessageRecompiler m_MessageRecompiler = new MessageRecompiler();
		/// <summary>
		/// Connection-open command sequence: a wake-up entry followed by the identification
		/// request. After a successful connect the wake-up entry is removed so later connects skip
		/// it, and DoConnect puts it back at index 0.
		/// </summary>
		private readonly List<CommandInfo> m_ConnectionCommandInfoTable;
		/// <summary>
		/// One-shot timer that drives every action step; 25 ms means finish now, -1 stops it, and
		/// any other value is a reply timeout.
		/// </summary>
		private readonly Timer m_CurrentActionTimer;
		private readonly string m_DeviceAddress;
		private readonly string m_DeviceAddressMeterTypeGroup;
		/// <summary>
		/// Armed after each keep-alive identification request; if it fires before a valid
		/// identification arrives, a keep-alive retry is counted.
		/// </summary>
		private readonly Timer m_KeepAliveTimeOutTimer;
		private readonly Timer m_KeepAliveTimer;
		/// <summary>
		/// Re-runs DelayedAction every 25 ms while m_IsWriteBlocked is set, so requests made during
		/// ActionDone's notifications wait instead of starting a new chain mid-transition.
		/// </summary>
		private readonly Timer m_DelayWriteActionTimer;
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
		private static readonly ILog Logger = LogManager.GetLogger("1107");
		/// <summary>
		/// The constructor replaces this with the lock object passed in, so chain building, Open
		/// and Close serialize with whatever else holds that object.
		/// </summary>
		private readonly object m_ThisLock = new object();
		/// <summary>
		/// Guards only m_IsWriteBlocked between ActionDone and DelayedAction.
		/// </summary>
		private readonly object m_WriteLock = new object();
		/// <summary>
		/// Set when a read, write or billing chain starts, and cleared when the chain ends so
		/// ReadOrWriteFinished is raised once per chain.
		/// </summary>
		private bool m_ActionIsReadOrWrite;

		private string[] m_Arguments;
		private GetArgumentsDelegate m_Getarguments;

		private string m_Command = string.Empty;
		private string m_ObjectCode = string.Empty;

		/// <summary>
		/// Current position in m_ConnectionCommandInfoTable; it must be recreated after any change
		/// to the list, because a List enumerator throws on MoveNext once its list has been
		/// modified.
		/// </summary>
		private List<CommandInfo>.Enumerator m_ConnectionCommandInfos;

		private Connection.ActionInformation m_CurrentAction;

		/// <summary>
		/// True after a successful programming-mode step; Read and Write then skip connect,
		/// programming mode and password, and run only their own step.
		/// </summary>
		private bool m_InProgrammingMode;
		/// <summary>
		/// Deferred close request, checked by the data handlers and by OnCurrentActionFinished so
		/// that a running action is not cut off in the middle of an exchange.
		/// </summary>
		private bool m_IsClosing;
		private bool m_IsKeepAliveEnabled;
		private bool m_IsLastItem;
		private bool m_IsMeterDiscovery;
		private bool m_IsWriteOnly;
		private bool m_IsLastWriteItem;

		/// <summary>
		/// Consecutive keep-alive timeouts; reset only when a keep-alive identification succeeds or
		/// a connect starts.
		/// </summary>
		private int m_KeepAliveRetries;
		/// <summary>
		/// Count of busy replies during a read; ActionDone treats reaching m_RetriesBusy as fatal
		/// for the chain and resets it afterwards.
		/// </summary>
		private int m_BusyRetries;
		private string m_PassWord = string.Empty;

		private UTEnums.Status m_LayerStatus;
        

		private bool m_HasModemConnection;
		private bool m_IsWriteBlocked;
		private bool m_IsWriteAction;
		private bool m_IsWriteActionWithDelegate;
		private int m_ReadBillingDataRetries;
		private int m_RetriesReadLoadProfile;
		private int m_TimeOutAck;
		private int m_TimeOutPassword;
		private int m_TimeOutReadLoadProfile;
		public string ModeCPassword { get; set; }

		public Connection1107(Hashtable properties, object thisLock)
			: base(properties)
		{
			ModeCPassword = "";
			m_Arguments = new string[0];
			// A non-empty meter type default address takes precedence over the configured
			// DeviceAddress property.
			var meterTypeAddress = MeterTypeSettings.DefaultAddress;
			m_ThisLock = thisLock;
			Name = PropertyString("1107", properties, "Name");
			m_DeviceAddress = string.IsNullOrEmpty(meterTypeAddress) ? PropertyString("", properties, "DeviceAddress") : meterTypeAddress;
			m_DeviceAddressMeterTypeGroup = PropertyString("", properties, "DeviceAddressMeterTypeGroup");
			PropertyString("", properties, "DeviceSN");
			var timeOutPauseMeter = PropertyInt(1500, properties, "Pause_EventConnect");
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

			// Starts idle so the keep-alive and data handlers see None until the first chain is
			// built.
			m_CurrentAction = new ActionInformation(Connection_SS.FSMMessages.Action.None, string.Empty);

			var currentActionCallback = new TimerCallback(OnCurrentActionTimerTimeout);
			m_CurrentActionTimer = new Timer(currentActionCallback);

			var keepAliveCallback = new TimerCallback(OnKeepAliveTimerTimeout);
			m_KeepAliveTimer = new Timer(keepAliveCallback);

			var keepAliveTimeOutCallback = new TimerCallback(OnKeepAliveTimeOutTimerTimeout);
			m_KeepAliveTimeOutTimer = new Timer(keepAliveTimeOutCallback);

			var delayWriteActionCallback = new TimerCallback(OnDelayWriteActionTimerTimeout);
			m_DelayWriteActionTimer = new Timer(delayWriteActionCallback);

			m_ConnectionCommandInfoTable = new List<CommandInfo>();
			// The wake-up entry's timeout is the wake-up pause, so after it is sent the connect
			// step waits that long before sending the next command.
			m_ConnectionCommandInfoTable.Add(new CommandInfo("1\r\n", m_PauseWakeUp));

			// Which deviceid should get used to open the meter?
			var deviceAddress = GetDeviceAddress();
			// The identification request waits Pause_EventConnect (default 1500 ms) for the reply
			// before the next connect attempt.
			m_ConnectionCommandInfoTable.Add(new CommandInfo(String.Format("/?{0}!\r\n", deviceAddress), timeOutPauseMeter));
			m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();

			// The state machine is started here and receives this object, so its fire calls come
			// back into the Do* overrides below.
			var fsm = new Connection_SS.ConnectionSS(this, false);
			fsm.setDebugLog(LogWriter);
			fsm.start();

			SetStateMachine(fsm);
		}

		/// <summary>
		/// Uses the configured or meter-type address, falling back to the meter type group address
		/// when that is null or empty.
		/// </summary>
		private string GetDeviceAddress()
		{
			var deviceAddress = m_DeviceAddress;
			if (String.IsNullOrEmpty(deviceAddress))
			{
				deviceAddress = m_DeviceAddressMeterTypeGroup;
			}
			return deviceAddress;
		}

		public void SetModeCPassword(string password)
		{
			ModeCPassword = password;
		}

		/// <summary>
		/// Runs Open on its own thread so that the caller does not block on the shared lock or on
		/// the state machine.
		/// </summary>
		public void EnableFrameworkForCommunication()
		{
			var operationThread = new Thread(Open)
			{
				Name = "ConnectionThread"
			};
			operationThread.Start();
		}

		public void DiscoverDevice()
		{
			var discoverDeviceThread = new Thread(StartDiscoverDevice)
			{
				Name = "DiscoverDeviceThread"
			};
			discoverDeviceThread.Start();
		}

		/// <summary>
		/// While a real action is running, only the deferred-close flag is set; the close happens
		/// when the data handlers or OnCurrentActionFinished next check it. When idle or in
		/// keep-alive, Close runs at once on its own thread.
		/// </summary>
		public void DisconnectFromDevice()
		{
			if (m_CurrentAction.Action != Connection_SS.FSMMessages.Action.None && m_CurrentAction.Action != Connection_SS.FSMMessages.Action.KeepAlive)
			{
				m_IsClosing = true;
				return;
			}
			var operationThread = new Thread(Close)
			{
				Name = "DisconnectionThread"
			};
			operationThread.Start();
		}

		public void BillingData()
		{
			var operationThread = new Thread(ReadBillingData)
			{
				Name = "ReadBillingDataThread"
			};
			operationThread.Start();
		}

		/// <summary>
		/// Unlike DisconnectFromDevice, an ongoing keep-alive also defers the break here; only a
		/// fully idle connection sends it immediately.
		/// </summary>
		public void Break()
		{
			if (m_CurrentAction.Action != Connection_SS.FSMMessages.Action.None)
			{
				m_IsClosing = true;
				return;
			}

			var operationThread = new Thread(SendBreak)
			{
				Name = "BreakThread"
			};
			operationThread.Start();
		}

		public event DataMessageReceivedHandler DataMessageReceived;
		public event CommunicationUpdateHandler CommunicationUpdate;
		public event Fenrinor.Infra.ErrorEventHandler ErrorReceived;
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

		/// <summary>
		/// m_IsLastItem persists across calls, so the other Read overload keeps whatever value was
		/// set last.
		/// </summary>
		public void Read(string command, string objectCode, string[] arguments, string passWord, bool isLastItem)
		{
			m_IsLastItem = isLastItem;
			Read(command, objectCode, arguments, passWord);
		}

		/// <summary>
		/// Parameters are kept in fields, not passed along, so a second request made before the
		/// thread runs replaces the first one's command, object code and arguments.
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
			Logger.Info("write called in 1107 layer. arguments: " + string.Join("; ", arguments));
			DelayedAction();
		}

		/// <summary>
		/// getArguments is called here for the log line and again by Communicate on every send
		/// attempt, so it must be callable repeatedly.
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
			Logger.Info("write called in 1107 layer. arguments: " + string.Join("; ", getArguments()));
			DelayedAction();
		}

		private void OnDelayWriteActionTimerTimeout(Object stateInfo)
		{
			DelayedAction();
		}

		/// <summary>
		/// Chooses the thread from the flags set by the caller; a delegate write has
		/// m_IsWriteAction false but still takes the Write branch through
		/// m_IsWriteActionWithDelegate.
		/// </summary>
		private void DelayedAction()
		{
			lock (m_WriteLock)
			{
				if (m_IsWriteBlocked)
				{
					// One-shot retry after 25 ms; the timer callback comes back here and checks
					// the block again.
					m_DelayWriteActionTimer.Change(25, -1);
				}
				else if (m_IsWriteAction || m_IsWriteActionWithDelegate)
				{
					var operationThread = new Thread(Write)
					{
						Name = "WriteThread"
					};
					operationThread.Start();
				}
				else
				{
					var operationThread = new Thread(Read)
					{
						Name = "ReadThread"
					};
					operationThread.Start();
				}
			}
		}

		public DataStructure1107Factory GetObjectFactory()
		{
			return m_DataStructure1107Factory;
		}

		#region overridden methods

		public override void WriteText(string sContent)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public override void WriteBytes(byte[] baContent)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public override void HasModemConnection()
		{
			m_HasModemConnection = true;
		}

		public override I1107 GetInterface()
		{
			return this;
		}

		/// <summary>
		/// Any reply during an action pushes the keep-alive timer back, so no identification
		/// request is sent in the middle of an exchange.
		/// </summary>
		public override void DataReceivedEventHandler(Object sender, DataReceivedEventArgs dataReceived)
		{
			if (m_CurrentAction.Action != Connection_SS.FSMMessages.Action.None)
			{
				SetKeepAliveTimer();
			}

			// Every non-NUL chunk advances the progress counter, so PercentDone counts received
			// pieces, not a real percentage, until success sets it to 100.
			if (dataReceived.Text != ((char)0x00).ToString(CultureInfo.InvariantCulture))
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
				// Data arriving during a break is ignored; OnTimerBreak finishes that step without
				// waiting for a reply.
				case Connection_SS.FSMMessages.Action.Break:
					break;
				default:
					throw new ArgumentException(String.Format("Datareceived encountered an unknown action: {0} ", m_CurrentAction.Action));
			}
		}

		/// <summary>
		/// Handles a read reply: a bad checksum is answered with NAK, a busy reply triggers a
		/// resend, and a good block is parsed and either ends the step on ETX or, for command R6,
		/// is acknowledged so the meter sends the next block.
		/// </summary>
		private void HandleDataReceivedRead(DataReceivedEventArgs dataReceived)
		{
			char completionChar;
			var bccValid = false;
			// The code treats a null result as no complete message yet and re-arms the read
			// timeout below so more data can arrive.
			var message = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out completionChar, out bccValid);
			if (message != null)
			{
				string tekst;
				if (bccValid == false)
				{
					tekst = ((char)0x15).ToString(CultureInfo.InvariantCulture);
					// Post-increment compares the old count: NAK is sent for old values 0 to 3, so
					// the fifth bad block ends the step unsuccessfully and OnTimerRead decides
					// whether to resend the whole request.
					if (m_CurrentAction.Nak++ <= 3)
					{
						if (m_IsClosing)
						{
							Close();
							return;
						}

						var trace = String.Format("NAK's: {0}", m_CurrentAction.Nak);
						Logger.Debug(trace);

						Logger.Info("writing NACK");
						LowerLayer.WriteText(tekst);
						SetKeepAliveTimer();
					}
					else
					{
						FireTimer();
					}
				}
				else
				{
					// A busy reply resends the same request up to m_RetriesBusy times (default 3);
					// once the count reaches that limit, ActionDone replaces the rest of the chain
					// with a break.
					if (message.Equals("\u0002(ERROR)\u0003") && m_BusyRetries < m_RetriesBusy)
					{
						m_BusyRetries++;
						Communicate();
						SetTimer(m_TimeOutReadData);
						Logger.Info("Error: busy while reading parameter (attempt: " + m_BusyRetries + ")");
						return;
					}

					m_DataStructure1107Factory.Parse(message);

					// ETX marks the last block. A block with any other completion character on a
					// command other than R6 changes nothing, so the timeout already armed by
					// OnTimerRead stays in force.
					if (completionChar == (char) 0x03)
					{
						m_CurrentAction.Success = true;
						FireTimer();
					}
					else if (m_Command == "R6")
					{
						if (m_IsClosing)
						{
							Close();
							return;
						}
						// A good block resets the NAK count, so the limit of four NAKs applies per
						// block and not per read.
						m_CurrentAction.Nak = 0;
						tekst = ((char) 0x06).ToString(CultureInfo.InvariantCulture);
						Logger.Info("writing ACK");
						LowerLayer.WriteText(tekst);
						SetKeepAliveTimer();
					}
				}
			}
			else
			{
				SetTimer(m_TimeOutReadData);
			}
		}

		/// <summary>
		/// Only a bare ACK counts as accepted; any other reply fires the timer with Success still
		/// false, and OnTimerPassword then resends the password until its retries run out.
		/// </summary>
		private void HandleDataReceivedPassword(DataReceivedEventArgs dataReceived)
		{
			if (dataReceived.Text == ((char)0x06).ToString(CultureInfo.InvariantCulture))
			{
				m_CurrentAction.Success = true;
			}
			FireTimer();
		}

		/// <summary>
		/// A pending close wins over processing the reply, so the write step is abandoned as soon
		/// as any data arrives.
		/// </summary>
		private void HandleDataReceivedWrite(DataReceivedEventArgs dataReceived)
		{
			if (m_IsClosing)
			{
				Close();
				return;
			}

			char completionChar;
			var bccValid = false;
			var message = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out completionChar, out bccValid);
			if (message != null)
			{
				// A single ACK or NAK ends the step directly; any other message is data that is
				// parsed and published at once, before the completion character is checked.
				if (message == ((char)0x06).ToString(CultureInfo.InvariantCulture))
				{
					m_CurrentAction.Success = true;
					FireTimer();
				}
				else if (message == ((char)0x15).ToString(CultureInfo.InvariantCulture))
				{
					m_CurrentAction.Success = false;
					FireTimer();
				}
				else
				{
					m_DataStructure1107Factory.Parse(message);
					var ea = new DataMessageReceivedEventArgs(m_DataStructure1107Factory.Items);
					OnDataMessageReceived(ea);
					if (completionChar == (char)0x03)
					{
						if (message.Contains("ER"))
						{
							m_CurrentAction.Success = false;
							// A reply containing ER is a refusal that should not be retried: with
							// Retries at 100, OnTimerWrite's check against m_RetriesReadData
							// (default 3) fails, so the step ends as a failure.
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

		private void HandleDataReceivedProgrammingMode(DataReceivedEventArgs dataReceived)
		{
			char completionChar;
			var bccValid = false;
			var message = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out completionChar, out bccValid);

			if (message != null)
			{
				// Entering programming mode needs both a valid checksum and an ETX-terminated
				// reply; otherwise the timer still fires and OnTimerProgrammingMode sends the
				// request again.
				if (bccValid && completionChar == (char)0x03)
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

		private void HandleDataReceivedBillingData(DataReceivedEventArgs dataReceived)
		{
			char completionChar;
			bool bccValid;
			var message = m_MessageRecompiler.RecompileMessage(dataReceived.Text, out completionChar, out bccValid);

			// Success follows the checksum even when no complete message has arrived yet.
			m_CurrentAction.Success = bccValid;
			if (message != null)
			{
				Logger.Info(message);
				if (bccValid)
				{
					m_DataStructure1107Factory.Parse(message);
					FireTimer();
					Logger.Info("BCC Valid");
				}
				else
				{
					Logger.Info("BCC Invalid");
					// AbortAction ends this step as a failure, and ReadBillingData then builds a
					// new connect and billing chain. The post-increment allows three rebuilds (old
					// values 0, 1, 2); the fourth bad checksum resets the counter and raises
					// ReadBillingDataError.
					AbortAction();
					if (m_ReadBillingDataRetries++ < 3)
					{
						ReadBillingData();
					}
					else
					{
						m_ReadBillingDataRetries = 0;
						OnReadBillingDataError();
					}
				}
			}
			else
			{
				SetTimer(m_TimeOutReadBillingData);
			}
		}

		/// <summary>
		/// The identification may arrive in pieces, so text is appended and re-checked each time.
		/// The timer is not fired early here, so OnTimerConnectToDevice reads Success only after
		/// the current command's full pause has passed.
		/// </summary>
		private void HandleDataReceivedConnectToDevice(DataReceivedEventArgs dataReceived)
		{
			m_CurrentAction.Text += dataReceived.Text;
			m_CurrentAction.Success = CheckId(m_CurrentAction.Text);
		}

		/// <summary>
		/// A valid keep-alive identification stops the timeout timer and sends a break so the meter
		/// returns to its idle state. Then either a chain queued behind the keep-alive starts at
		/// once through DoExecute, or the connection goes back to None.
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
					var trace = String.Format("next action is {0}", m_CurrentAction.NextAction.Action);
					Logger.Info(trace);
					m_CurrentAction = m_CurrentAction.NextAction;
					DoExecute(null);
				}
				else
				{
					m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;
					m_CurrentAction.Text = "";
					m_CurrentAction.Success = false;
				}
				m_KeepAliveRetries = 0;
			}
		}

		/// <summary>
		/// Data while idle is only logged; the one exception is a NUL.
		/// </summary>
		private void HandleDataReceivedNone(DataReceivedEventArgs dataReceived)
		{
			var trace = String.Format("Data received while action == none. Data: {0}", ISO1155.StringPrintable(dataReceived.Text));
			Logger.Info(trace);

			// When we are reading event-log we must break fast and as we exit the programming mode
			// before the meter it might back spit in terminate characters because of the timing.
			if(dataReceived.Text == ISO1155.AsciiSet.NUL.ToString())
			{
				// Clearing the flag forces the next read or write to go through connect,
				// programming mode and password again.
				m_InProgrammingMode = false;
			}
		}

		private void SetTimer(int timeOut)
		{
			m_CurrentActionTimer.Change(timeOut, -1);
		}

		/// <summary>
		/// 25 ms rather than 0 lets the calling thread leave its handler before the timer callback
		/// runs the step logic.
		/// </summary>
		private void FireTimer()
		{
			m_CurrentActionTimer.Change(25, -1);
		}

		/// <summary>
		/// One-shot: a period of 0 means the timer fires once after m_TimeOutKeepAlive (default
		/// 30000 ms) and must be re-armed by later activity.
		/// </summary>
		private void SetKeepAliveTimer()
		{
			if (m_IsKeepAliveEnabled)
			{
				m_KeepAliveTimer.Change(m_TimeOutKeepAlive, 0);
			}
		}

		/// <summary>
		/// Only an idle connection sends the identification request. The timer is re-armed either
		/// way, so a busy connection is checked again after another full keep-alive timeout.
		/// </summary>
		private void OnKeepAliveTimerTimeout(Object stateInfo)
		{
			if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.None)
			{
				m_CurrentAction.Action = Connection_SS.FSMMessages.Action.KeepAlive;
				Logger.Info("writing 1107 ident for keep alive");
				var deviceAddress = GetDeviceAddress();
				var text = String.Format("/?{0}!\r\n", deviceAddress);
				LowerLayer.WriteText(text);
				m_KeepAliveTimeOutTimer.Change(m_TimeOut1107Request, 0);
			}
			SetKeepAliveTimer();
		}

		/// <summary>
		/// The retry limit is checked only while the keep-alive is still pending. Example: with
		/// m_RetriesKeepAlive 3, the fourth timeout in a row raises error 103 and disconnects;
		/// earlier timeouts reset to None and retrigger the keep-alive after 1 ms.
		/// </summary>
		private void OnKeepAliveTimeOutTimerTimeout(Object stateInfo)
		{
			m_KeepAliveRetries++;
			if (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.KeepAlive && m_KeepAliveRetries > m_RetriesKeepAlive)
			{
				OnErrorOccured(new ErrorEventArgs(103, null));
				DisconnectFromDevice();
			}
			else
			{
				m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;
				m_KeepAliveTimer.Change(1, 0);
			}
		}

		/// <summary>
		/// None and KeepAlive reach the default branch and are only logged; keep-alive uses its own
		/// timers.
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
					loggerCtx.Error("OnConnectionTimerTimeout: unsupported action");
					break;
			}
		}


		/// <summary>
		/// A lower-layer error ends everything: keep-alive stops, the action is dropped without
		/// running any queued steps, the state machine is sent Disconnect, and listeners are told
		/// to clean up and hide their controls before the error is passed on.
		/// </summary>
		public override void ErrorEventHandler(Object sender, ErrorEventArgs e)
		{
			var errorTekst = ErrorText.GetStringByID(e.ID, e.Args);
			Logger.Fatal(String.Format(errorTekst));
			Logger.Fatal("Error received from lower layer, aborting current action");
			StopKeepAlive();
			m_CurrentAction.Action = Connection_SS.FSMMessages.Action.None;
			fire((int) Connection_SS.FSMMessages.Event.Disconnect);
			OnCleanUpMeterObjectValue();
			OnHideActionControls();
			OnErrorOccured(e);
		}

		/// <summary>
		/// Every status change is reported through CommunicationUpdate with PercentDone 1; only
		/// Closed and Open report success.
		/// </summary>
		public override void StatusChangedEventHandler(Object sender, UTEnums.Status status)
		{
			var ea = new CommunicationUpdateEventArgs
			{
				Success = false,
				PercentDone = 1
			};

			switch (status)
			{
				case UTEnums.Status.Closed:
					m_LayerStatus = UTEnums.Status.Open;
					ea.Action = "Closed";
					ea.Success = true;
					fire((int) Connection_SS.FSMMessages.Event.LowerLayerClosed);
					OnMeterDisconnected();
					break;
				case UTEnums.Status.Opening:
					ea.Action = "Opening";
					break;
				case UTEnums.Status.Open:
					m_LayerStatus = UTEnums.Status.Open;
					// m_LayerStatus is set first because InitializeKeepAlive arms the timer only
					// when the layer status is Open.
					InitializeKeepAlive();
					ea.Action = "Open";
					ea.Success = true;
					break;
				case UTEnums.Status.Transmitting:
					ea.Action = "Transmitting";
					break;
				case UTEnums.Status.Closing:
					ea.Action = "Closing";
					StopKeepAlive();
					break;
			}
			OnCommunicationUpdate(ea);
		}

		/// <summary>
		/// Retries at 10000 makes every OnTimer retry check fail, so the early timer fire ends the
		/// step through ActionDone as a failure.
		/// </summary>
		private void AbortAction()
		{
			m_CurrentAction.Success = false;
			m_CurrentAction.Retries = 10000;
			m_CurrentAction.args.PercentDone = 100;
			m_CurrentAction.args.Success = false;
			FireTimer();
		}

		public override void Open()
		{
			lock (m_ThisLock)
			{
				fire((int)Connection_SS.FSMMessages.Event.Open);
			}
		}

		public override void Close()
		{
			lock (m_ThisLock)
			{
				fire((int)Connection_SS.FSMMessages.Event.Disconnect);
			}
		}

		/// <summary>
		/// If a keep-alive is running, the new steps are appended behind it so
		/// HandleDataReceivedKeepAlive starts them after the identification; otherwise the current
		/// action is replaced.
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
				fire((int) Connection_SS.FSMMessages.Event.Execute);
			}
		}

		/// <summary>
		/// The wake-up entry is put back only when it is missing from the front, and the enumerator
		/// is recreated because the list has changed.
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
			StatusChangedEventHandler(this, UTEnums.Status.Opening);
			fire((int)Connection_SS.FSMMessages.Event.Connect);
			LowerLayer.Open();
		}

		/// <summary>
		/// This overload drives the chain; the overload with the parameters the other way round
		/// only raises the CurrentActionFinished event.
		/// </summary>
		private void OnCurrentActionFinished(bool success, Connection_SS.FSMMessages.Action action)
		{
			if (m_IsClosing)
			{
				m_IsClosing = false;
				Close();
				return;
			}

			if (success)
			{
				OnCurrentActionSucces();
			}
			else
			{
				OnCurrentActionFailure(action);
			}
		}

		private void OnCurrentActionFailure(Connection_SS.FSMMessages.Action action)
		{
			if (m_ActionIsReadOrWrite)
			{
				m_ActionIsReadOrWrite = false;
				// A failed connect step is reported as OpenConnectionFailed; a failure at any
				// later step is reported as Error.
				OnReadOrWriteFinished(action == Connection_SS.FSMMessages.Action.ConnectToDevice
					? ReadOrWriteResult.OpenConnectionFailed
					: ReadOrWriteResult.Error);
			}
			// Whatever was parsed before the failure is still published, then the factory is
			// cleared so the next chain starts empty.
			var ea = new DataMessageReceivedEventArgs(m_DataStructure1107Factory.Items);
			OnDataMessageReceived(ea);

			m_CurrentAction.args.Success = false;

			if (m_IsLastWriteItem)
			{
				m_CurrentAction.args.PercentDone = 100;
				OnActionBreak();
			}

			m_DataStructure1107Factory.Initialize();
			OnCommunicationUpdate(m_CurrentAction.args);
			Logger.Error("Current action failed.");

			// Moving on after a failure lets a Break queued by ActionDone still run after a wrong
			// password or busy meter.
			if (m_CurrentAction.NextAction != null)
			{
				var trace = String.Format("next action is {0}", m_CurrentAction.NextAction.Action);
				Logger.Info(trace);
				m_CurrentAction = m_CurrentAction.NextAction;
				fire((int)Connection_SS.FSMMessages.Event.Execute);
			}
		}

		private void OnCurrentActionSucces()
		{
			m_CurrentAction.args.Success = true;
			m_CurrentAction.args.PercentDone = 100;
			OnCommunicationUpdate(m_CurrentAction.args);
			if (m_CurrentAction.NextAction != null)
			{
				var trace = String.Format("next action is {0}", m_CurrentAction.NextAction.Action);
				Logger.Info(trace);
				m_CurrentAction = m_CurrentAction.NextAction;
				fire((int)Connection_SS.FSMMessages.Event.Execute);
			}
			else
			{
				Logger.Info("No more actions, we're done!");
				if(m_ActionIsReadOrWrite)
				{
					m_ActionIsReadOrWrite = false;
					OnReadOrWriteFinished(ReadOrWriteResult.Ok);
				}
				var ea = new DataMessageReceivedEventArgs(m_DataStructure1107Factory.Items);
				OnDataMessageReceived(ea);
				m_DataStructure1107Factory.Initialize();
			}
		}

		/// <summary>
		/// Clearing NextAction keeps queued steps from running after the close.
		/// </summary>
		public override void DoDisconnect()
		{
			StopKeepAlive();
			StatusChangedEventHandler(this, UTEnums.Status.Closing);
			m_CurrentAction.NextAction = null;
			// Gives the meter a second before the lower layer is closed.
			Thread.Sleep(1000);
			m_IsClosing = false;
			LowerLayer.Close();
			if (m_HasModemConnection == false)
			{
				StatusChangedEventHandler(this, UTEnums.Status.Closed);
				m_HasModemConnection = false;
			}
		}

		/// <summary>
		/// Keep-alive runs only if the Enable_KeepAlive property allows it and the lower layer has
		/// reported Open.
		/// </summary>
		public override void InitializeKeepAlive()
		{
			m_IsKeepAliveEnabled = m_EnableKeepAlive;
			if (m_LayerStatus == UTEnums.Status.Open)
			{
				Logger.Info("The framework is ready for communication");

				Logger.Info("Initializing KeepAlive");
				SetKeepAliveTimer();
			}
		}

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
		/// Starting a step turns keep-alive off, so SetKeepAliveTimer calls made during the step do
		/// not re-arm it; the early timer fire hands control to the step's OnTimer method.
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

		/// <summary>
		/// Lets the state machine read and set the action that the timer and data handlers dispatch
		/// on.
		/// </summary>
		public override Connection_SS.FSMMessages.Action GetSelectedAction()
		{
			return m_CurrentAction.Action;
		}

		public override void SetSelectedAction(Connection_SS.FSMMessages.Action action)
		{
			m_CurrentAction.Action = action;
		}

		#endregion

		/// <summary>
		/// Discovery is a connect followed by a break; the identification is reported through
		/// MeterConnected from CheckId.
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
				fire((int)Connection_SS.FSMMessages.Event.Execute);
			}
		}

		#region Events

		private void OnReadBillingDataError()
		{
			if (ReadBillingDataError != null)
			{
				ReadBillingDataError();
			}
		}

		private void OnActionBreak()
		{
			if (ActionBreak != null)
			{
				ActionBreak();
			}
		}

		/// <summary>
		/// Raises the event with the action and success values captured in ActionDone before the
		/// state machine was fired.
		/// </summary>
		private void OnCurrentActionFinished(Connection_SS.FSMMessages.Action action, bool success)
		{
			if (CurrentActionFinished != null)
			{
				var ea = new Fenrinor.ConnectionFramework.Events.CurrentActionEventArgs(action, success, m_IsWriteOnly);
				CurrentActionFinished(this, ea);
			}
		}

		private void OnCurrentActionStarted(Connection_SS.FSMMessages.Action action)
		{
			if (CurrentActionStarted != null)
			{
				var ea = new Fenrinor.ConnectionFramework.Events.CurrentActionEventArgs(action, false);
				CurrentActionStarted(this, ea);
			}
		}

		void OnMeterDisconnected()
		{
			var d = MeterDisconnected;
            d?.Invoke();
		}

		void OnReadOrWriteFinished(ReadOrWriteResult result)
		{
			var d = ReadOrWriteFinished;
            d?.Invoke(result);
		}

		void OnMeterConnected(string ident)
		{
			var d = MeterConnected;
			if (d != null)
			{
				d(this, new MeterConnectedEventArgs(ident));
			}
		}

		protected virtual void OnDataMessageReceived(DataMessageReceivedEventArgs e)
		{
			var handler = DataMessageReceived;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnCommunicationUpdate(CommunicationUpdateEventArgs e)
		{
			var handler = CommunicationUpdate;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnErrorOccured(ErrorEventArgs e)
		{
			var d = ErrorReceived;
			d?.Invoke(this, e);
		}

		protected virtual void OnModeCPasswordIncorrect()
		{
			var r = ModeCPasswordIncorrect;
			if (r != null) 
				r();
		}

		protected virtual void OnCleanUpMeterObjectValue()
		{
			var handler = CleanUpMeterObjectValue;
			if (handler != null) 
				handler();
		}

		#endregion

		#region Read

		/// <summary>
		/// Outside programming mode the chain is connect, programming mode, password and read; in
		/// programming mode only the read step is built. A break is appended when the caller marked
		/// this as the last item, which leaves programming mode.
		/// </summary>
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
				if (m_IsLastItem)
				{
					m_CurrentAction.Add(new ActionInformation(Connection_SS.FSMMessages.Action.Break, string.Empty));
				}
				fire((int) Connection_SS.FSMMessages.Event.Execute);
			}
		}

		#endregion

		#region Write

		/// <summary>
		/// Same chain as Read, except that no break is ever appended, so the meter stays in
		/// programming mode after the write.
		/// </summary>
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
				fire((int)Connection_SS.FSMMessages.Event.Execute);
			}
		}

		#endregion

		/// <summary>
		/// Frames a request as SOH, command, STX, content and ETX, computes the block check
		/// character over that string with ISO1155.StringBCC, and appends it as one character.
		/// </summary>
		private void Communicate(string command, string content)
		{
			var data = ((char)0x01) + command + ((char)0x02) + content + ((char)0x03);
			var bcc = ISO1155.StringBCC(data);

			var loggedData = data;
			// Passwords are masked only in the logged copy. The empty checks matter because
			// String.Replace throws ArgumentException on an empty old value.
			if (!string.IsNullOrEmpty(m_PassWord)) loggedData = loggedData.Replace(m_PassWord, "***");
			if (!string.IsNullOrEmpty(ModeCPassword)) loggedData = loggedData.Replace(ModeCPassword, "***");
			Logger.Info("Sending command: " + ISO1155.StringReadable(loggedData));
			LowerLayer.WriteText(data + ((char)bcc));
			SetKeepAliveTimer();
		}

		/// <summary>
		/// Content is the object code, the arguments in parentheses joined by semicolons, then the
		/// password in parentheses. Example: object code X, arguments 1 and 2, password p give
		/// X(1;2)(p). Null arguments give X()(p).
		/// </summary>
		private void Communicate()
		{
			string[] arguments = null;

			if (m_IsWriteActionWithDelegate)
			{
				arguments = m_Getarguments();
			}
			else
			{
				arguments = m_Arguments;
			}

			var argumentString = arguments == null ? "" : string.Join(";", arguments);
			var passWordString = "(" + m_PassWord + ")";

			Communicate(m_Command, m_ObjectCode + "(" + argumentString + ")" + passWordString);
		}

		private void SendBreak()
		{
			DoBreak();
			m_CurrentAction.Success = true;
			ActionDone();
		}

		/// <summary>
		/// Matches a slash, one of the two three-letter prefixes, the digit 5, 1 to 16 word
		/// characters and CRLF anywhere in the accumulated text, and reports the matched text as
		/// the meter identification.
		/// </summary>
		internal bool CheckId(string ident)
		{
			var r = new Regex(@"/(KAM|WIG)5(?<MeterInfo>\w{1,16})\r\n");
			var m = r.Match(ident);

			if (m.Success)
			{
				OnMeterConnected(m.Value);
			}

			return m.Success;
		}

		#region ConnectionTimerTimeout

		/// <summary>
		/// Cycles through the command table until the identification is seen or the attempts run
		/// out. Retries counts single sends, so dividing by the table size counts full rounds.
		/// Example: with two entries and m_Retries1107Request 5, sends happen for Retries 0 to 9
		/// and stop at 10/2 = 5.
		/// </summary>
		private void OnTimerConnectToDevice()
		{
			SetKeepAliveTimer();
			if (m_CurrentAction.Success == false && m_CurrentAction.Retries / m_ConnectionCommandInfoTable.Count < m_Retries1107Request)
			{
				m_CurrentAction.Retries++;
				m_CurrentAction.args.PercentDone++;
				OnCommunicationUpdate(m_CurrentAction.args);
				var exists = m_ConnectionCommandInfos.MoveNext();

				if (!exists)
				{
					// When the enumerator reaches the end of the table it restarts from the first
					// entry, so the wake-up and identification commands alternate.
					m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();
					exists = m_ConnectionCommandInfos.MoveNext();
				}

				if (exists && m_ConnectionCommandInfos.Current != null)
				{
					LowerLayer.WriteText(m_ConnectionCommandInfos.Current.Command);
					SetTimer(m_ConnectionCommandInfos.Current.Timeout);
				}
				else
				{
					throw new Exception("1107: unable to get commandinfo");
				}
			}
			else
			{
				if (m_IsMeterDiscovery)
				{
					m_IsMeterDiscovery = false;
				}
				// After a successful connect the wake-up entry at index 0 is dropped, as long as
				// at least one entry remains.
				if (m_CurrentAction.Success && m_ConnectionCommandInfoTable.Count > 1)
				{
					m_ConnectionCommandInfoTable.RemoveAt(0);
					m_ConnectionCommandInfos = m_ConnectionCommandInfoTable.GetEnumerator();
				}
				ActionDone();
			}
		}

		#endregion

		#region BillingDataTimerTimeout

		private void OnTimerBillingData()
		{
			if (m_CurrentAction.Success == false && m_CurrentAction.Retries < m_RetriesReadBillingData)
			{
				m_CurrentAction.Retries++;
				m_CurrentAction.args.PercentDone++;
				OnCommunicationUpdate(m_CurrentAction.args);
				

				// ACK followed by option characters; it differs from the programming-mode request
				// only in its last digit.
				var command = "\u0006050\r\n";
				LowerLayer.WriteText(command);

				SetKeepAliveTimer();
				SetTimer(m_TimeOutReadBillingData);
			}
			else
			{
				ActionDone();
			}
		}

		#endregion

		#region BreakTimerTimeout

		private void OnTimerBreak()
		{
			DoBreak();
			m_CurrentAction.Success = true;
			ActionDone();
		}

		/// <summary>
		/// Raises ActionBreak before sending, then sends the break itself.
		/// </summary>
		private void DoBreak()
		{
			OnActionBreak();
			DoBreakWithoutNotify();
		}

		// SRS section 2.2
		// Be very carefull with the timing of this method because it affects
		// the event-log reading with other readouts as well. Currently in 
		// irder to be able to read event-log with other readouts we
		// are setting pausebreaktime to 500ms.
		private void DoBreakWithoutNotify()
		{
				// Clearing the flag first makes any read or write started during the pause rebuild
				// the full connect chain.
				m_InProgrammingMode = false;
				string command = "\u0001B0\u0003q";
				LowerLayer.WriteText(command);
				// Blocks the calling thread for m_PauseBreak (default 500 ms) so the meter has
				// time to leave programming mode before anything else is sent.
				Thread.Sleep(m_PauseBreak);
				SetKeepAliveTimer();
		}

		#endregion

		#region ReadTimerTimeout

		private void OnTimerRead()
		{
			if (m_CurrentAction.Success == false && m_CurrentAction.Retries < m_RetriesReadData)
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

		#endregion

		#region WriteTimerTimeout

		/// <summary>
		/// Uses the read retry limit and read timeout; a write refused with ER skips the retries
		/// because its Retries value was set to 100.
		/// </summary>
		private void OnTimerWrite()
		{
			if (m_CurrentAction.Success == false && m_CurrentAction.Retries < m_RetriesReadData)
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

		#endregion

		#region ProgrammingModeTimerTimeout

		private void OnTimerProgrammingMode()
		{
			if (m_CurrentAction.Success == false && m_CurrentAction.Retries < m_RetriesReadData)
			{
				m_CurrentAction.args.PercentDone++;
				OnCommunicationUpdate(m_CurrentAction.args);
				m_CurrentAction.Retries++;

				var command = "\u0006051\r\n";
				LowerLayer.WriteText(command);

				SetKeepAliveTimer();
				SetTimer(m_TimeOutReadData);
			}
			else
			{
				ActionDone();
			}
		}

		#endregion

		#region PasswordTimerTimeout

		private void OnTimerPassword()
		{
			if (m_CurrentAction.Success == false && m_CurrentAction.Retries < m_RetriesReadData)
			{
				m_CurrentAction.args.PercentDone++;
				OnCommunicationUpdate(m_CurrentAction.args);
				m_CurrentAction.Retries++;

					// The password step uses the ModeCPassword property, not the per-request
					// password that Communicate() appends.
					Communicate("P1", "(" + ModeCPassword + ")");
				SetTimer(m_TimeOutReadData);
			}
			else
			{
				ActionDone();
			}
		}

		#endregion

		private void OnHideActionControls()
		{
			if (HideActionControls != null)
			{
				HideActionControls();
			}
		}

		/// <summary>
		/// Ends the current step. The timer is stopped first so no stale timeout fires, and the
		/// action and success are captured before the state machine can change m_CurrentAction.
		/// </summary>
		private void ActionDone()
		{
			SetTimer(-1);
			var trace = String.Format("{0}: {1}", m_CurrentAction.Action, m_CurrentAction.Success ? "success" : "failure");
			Logger.Info(trace);
			var action = m_CurrentAction.Action;
			var success = m_CurrentAction.Success;

			var wrongModeCPassword = (m_CurrentAction.Action == Connection_SS.FSMMessages.Action.Password && m_CurrentAction.Success == false);
			var meterBusy = m_BusyRetries >= m_RetriesBusy;
			// A wrong password or a meter still busy after all busy retries replaces the rest of
			// the chain with a single break.
			if (wrongModeCPassword || meterBusy)
			{
				// Reading of event log should not continue with failed password action.
				// Abort action by inserting "break" action as next action.

				m_CurrentAction.NextAction = new ActionInformation(Connection_SS.FSMMessages.Action.Break, string.Empty);

				if (wrongModeCPassword)
				{
					OnModeCPasswordIncorrect();
				}
			}

			// Blocks new read and write requests while the state machine and listeners handle the
			// end of the step; DelayedAction retries them every 25 ms until this is cleared.
			lock (m_WriteLock)
			{
				m_IsWriteBlocked = true;
			}

			fire((int)Connection_SS.FSMMessages.Event.Success);
			OnCurrentActionFinished(m_CurrentAction.Success, action);
			OnCurrentActionFinished(action, success);
			lock (m_WriteLock)
			{
				m_IsWriteBlocked = false;
			}

			m_BusyRetries = 0;
		}

		#region Logging

		/// <summary>
		/// Replaces each control character and the space with its bracketed name. The replacements
		/// insert only printable text, so the order of the calls does not change the result.
		/// </summary>
		private static string ReplaceSpecialChars(string input)
		{
			return input.Replace(((char)0x00).ToString(), "[NULL]")
				.Replace(((char)0x01).ToString(), "[SOH]")
				.Replace(((char)0x02).ToString(), "[STX]")
				.Replace(((char)0x03).ToString(), "[ETX]")
				.Replace(((char)0x04).ToString(), "[EOT]")
				.Replace(((char)0x05).ToString(), "[ENQ]")
				.Replace(((char)0x06).ToString(), "[ACK]")
				.Replace(((char)0x07).ToString(), "[BEL]")
				.Replace(((char)0x08).ToString(), "[BS]")
				.Replace(((char)0x09).ToString(), "[TAB]")
				.Replace(((char)0x0a).ToString(), "[LF]")
				.Replace(((char)0x0b).ToString(), "[VT]")
				.Replace(((char)0x0c).ToString(), "[FF]")
				.Replace(((char)0x0d).ToString(), "[CR]")
				.Replace(((char)0x0e).ToString(), "[SO]")
				.Replace(((char)0x0f).ToString(), "[SI]")
				.Replace(((char)0x10).ToString(), "[DLE]")
				.Replace(((char)0x11).ToString(), "[DC1]")
				.Replace(((char)0x12).ToString(), "[DC2]")
				.Replace(((char)0x13).ToString(), "[DC3]")
				.Replace(((char)0x14).ToString(), "[DC4]")
				.Replace(((char)0x15).ToString(), "[NAK]")
				.Replace(((char)0x16).ToString(), "[SYN]")
				.Replace(((char)0x17).ToString(), "[ETB]")
				.Replace(((char)0x18).ToString(), "[CAN]")
				.Replace(((char)0x19).ToString(), "[EM]")
				.Replace(((char)0x1a).ToString(), "[SUB]")
				.Replace(((char)0x1b).ToString(), "[ESC]")
				.Replace(((char)0x1c).ToString(), "[FS]")
				.Replace(((char)0x1d).ToString(), "[GS]")
				.Replace(((char)0x1e).ToString(), "[RS]")
				.Replace(((char)0x1f).ToString(), "[US]")
				.Replace(((char)0x20).ToString(), "[SPACE]")
				.Replace(((char)0x7f).ToString(), "[DEL]");
		}

		/// <summary>
		/// Splits on the LF marker after replacement and logs each line as its own entry, keeping
		/// the marker on every entry except the last. Example: A, LF, B logs A[LF] and then B.
		/// Input that leaves no entries makes Last throw InvalidOperationException.
		/// </summary>
		private static void LogCommandHuge(string command, bool isReceived)
		{
			var logEntries = new List<string>(ReplaceSpecialChars(command).Split(new[] { "[LF]" }, StringSplitOptions.RemoveEmptyEntries));

			var direction = isReceived ? "RECEIVED" : "SENT";
			while (logEntries.Count > 1)
			{
				var logEntry = logEntries.First();
				logEntries = logEntries.Skip(1).ToList();
				// hh is the 12-hour clock, so these timestamps carry no AM or PM.
				Logger.Info(String.Format("{0} debugcommunicationLogger: {1}:{2}[LF]", DateTime.Now.ToString("hh:mm:ss"), direction, logEntry));
			}

			Logger.Info(String.Format("{0} debugcommunicationLogger: {1}:{2}", DateTime.Now.ToString("hh:mm:ss"), direction, logEntries.Last()));
		}

		/// <summary>
		/// Logs the whole command as one entry with the control characters made readable.
		/// </summary>
		private static void LogCommand(string command, bool isReceived)
		{
			var logcommand = ReplaceSpecialChars(command);
			var direction = isReceived ? "RECEIVED" : "SENT";
			Logger.Info(String.Format("{0} debugcommunicationLogger: {1}:{2}", DateTime.Now.ToString("hh:mm:ss"), direction, logcommand));
		}
		#endregion
	}
}
