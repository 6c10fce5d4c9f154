/*
 * Drives a TCP client link through a state machine. Open, Close and the two write calls only
 * record the pending action and fire FSM messages. The state machine then calls back into the Do*
 * methods to connect, send and disconnect. The constructor builds and starts a ConnectionSS with
 * this object as its context. A write stores its payload in m_CurrentAction before firing
 * ActionStart, and DoExecute later sends that stored payload. Received bytes arrive through an
 * asynchronous read loop, which decodes each chunk as ASCII, raises it as a data event and queues
 * the next read.
 */
using System;
using System.Text;
using System.Collections;
using Shared.Infra;
using System.Net.Sockets;
using System.Threading;
using Connection_SS;
using log4net;
using FSMMessages = Connection_SS.FSMMessages;
using Action = Connection_SS.FSMMessages.Action;
using Message = Connection_SS.FSMMessages.Message;

namespace Shared.Connection
{
    internal class ConnectionEthernet : Connection
    {
        #region Logger
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Ethernet");
        #endregion Logger

        /// <summary>
        /// The constructor replaces this with the caller's lock object. Every instance given the
        /// same object therefore serializes its Close, writes and receive callbacks against the
        /// others.
        /// </summary>
        private Object m_ThisLock = new Object();
        
        #region Private members
        /// <summary>
        /// Only set on the FailureOpen event, where it becomes the error text passed to
        /// OnErrorOccurred.
        /// </summary>
        private string m_ErrorInfo = "";
        private readonly int m_ReadBufferSize;
        private readonly int m_ReadTimeout;
        private readonly int m_WriteBufferSize;
        private readonly int m_WriteTimeout;
        private readonly string m_EthernetAddress;
        private readonly int m_EthernetPort;

        private TcpClient m_ClientSocket;
        private NetworkStream m_ServerStream;
        private ActionInformation m_CurrentAction;

        /// <summary>
        /// Counts successful DoConnect calls for the object's lifetime; it is only incremented and
        /// logged.
        /// </summary>
        private int m_OpenCounter = 0;
        /// <summary>
        /// Allocated by DoConnect with m_ReadBufferSize bytes and reused by each asynchronous read.
        /// The callback decodes it before it queues the next read, so one read fills it at a time.
        /// </summary>
        private Byte[] m_ReadBuffer;
        #endregion Private members

         /// <summary>
         /// Public constructor to create the Connection
         /// </summary>
         public ConnectionEthernet(Hashtable properties,Object thisLock) : base(properties)
        {
            // Must not be null: every lock statement on it would throw.
            m_ThisLock = thisLock;
            Name = PropertyString("Ethernet Layer", properties, "Name");
            m_ReadTimeout = PropertyInt(500, properties, "Timeout_Read"); // timeout in milliseconds
            m_WriteTimeout = PropertyInt(500, properties, "Timeout_Write"); // timeout in milliseconds
            m_ReadBufferSize = PropertyInt(4096, properties, "BufferSize_Read"); // buffersize is bytes
            m_WriteBufferSize = PropertyInt(2048, properties, "BufferSize_Write"); // buffersize is bytes
            m_EthernetAddress = PropertyString("203.0.113.12", properties, "Address");
            m_EthernetPort = PropertyInt(80, properties, "Port");
            // Passing this makes the object the context that the states call back into, through
            // DoExecute, DoReconnect, DoKeepAlive, DoFireEvent and the action getters.
            ConnectionSS fsm = new Connection_SS.ConnectionSS(this, false);
            fsm.setDebugLog(LogWriter);	// for debugging
            fsm.start();
            this.SetStateMachine(fsm);
        }

        #region Public Methods
        public override void Open()
        {
            // No socket work happens here; opening is left to the state machine's reaction to
            // ActionOpen.
            fire((int)Message.ActionOpen);
        }
        public override void Close()
        {
            lock (m_ThisLock)
            {
                fire((int)Message.ActionClose);
            }
        }
        public override void WriteText(string sContent)
        {
            lock (m_ThisLock)
            {
                // The payload must be stored before ActionStart fires. The move to
                // Communication_Connected runs DoExecute, which reads m_CurrentAction.
                m_CurrentAction = new ActionInformation(Action.Write, sContent);
                fire((int)Message.ActionStart);
            }
        }
        public override void WriteBytes(byte[] baContent)
        {
            lock (m_ThisLock)
            {
                // Same order as WriteText. Byte payloads are sent as given, while text is
                // ASCII-encoded in DoExecute.
                m_CurrentAction = new ActionInformation(Action.Write, baContent);
                fire((int)Message.ActionStart);
            }
        }

        public override void DataReceivedEventHandler(Object sender, DataReceivedEventArgs e)
        {
            lock (m_ThisLock)
            {
                // Always throws; incoming data is raised by ethernet_DataReceived instead.
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }
        public override void ErrorEventHandler(Object sender, ErrorEventArgs e)
        {
            lock (m_ThisLock)
            {
                // Always throws; this class raises its own errors through OnErrorOccurred.
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }
        public override void StatusChangedEventHandler(Object sender, UTEnums.Status status)
        {
            lock (m_ThisLock)
            {
                // Always throws; this class raises status changes itself in DoConnect and
                // DoDisconnect.
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }
        #endregion Public Methods

        #region Protected methods: Interfacing the FSM and the Connection class
        /// <summary>
        /// Opening of the connection
        /// </summary>
        public override void DoConnect()
        {
            bool OpenSuccess = true;
            try
            {
                // Connect blocks until the connection is made or fails and needs the TcpClient
                // built by DoInitialize. Any exception here, a null client included, lands in the
                // catch and leads to ActionFailed.
                m_ClientSocket.Connect(m_EthernetAddress, m_EthernetPort);
                m_ServerStream = m_ClientSocket.GetStream();
                // A fresh buffer for each connect; the read callback keeps reusing it for the life
                // of that connection.
                m_ReadBuffer = new byte[m_ReadBufferSize];
                // Starts the receive loop: ethernet_DataReceived runs when bytes arrive and queues
                // the next read itself.
                m_ServerStream.BeginRead(m_ReadBuffer, 0, m_ReadBuffer.Length, ethernet_DataReceived, m_ServerStream);
            }
            catch
            {
                OpenSuccess = false;
                // The exception itself is dropped; only this message is logged.
                loggerCtx.Error("Unable to open or connect to the ethernet address or port");
            }

            if (OpenSuccess)
            {
                m_OpenCounter++;
                Logger.DebugFormat("OpenSucces is TRUE, opencounter = {0} (# indicating the amount of 'connect')", m_OpenCounter);
                // ActionSucceeded reaches the state machine before subscribers see the Connected
                // status.
                fire((int)Message.ActionSucceeded);
                OnStatusChanged(UTEnums.Status.Connected);
            }
            else
            {
                fire((int)Message.ActionFailed);
            }
        }
        /// <summary>
        /// Action to disconnect
        /// </summary>
        public override void DoDisconnect()
        {
            // disconnecting
            try
            {
                m_ServerStream.Close();
                m_ServerStream = null;
                m_ClientSocket.Close();
            }
            catch
            {
                loggerCtx.Error("Error while disconnecting in ConnectionEthernet");
            }
            // A failure while closing is only logged, so ActionDisconnect and the Disconnected
            // status are raised either way.
            fire((int)Message.ActionDisconnect);
            OnStatusChanged(UTEnums.Status.Disconnected);
        }
        /// <summary>
        /// Timer must be initialized since it is part of the actual communication. Other connections may not have a timer, like the Digital IO
        /// </summary>
        public override void InitializeKeepAlive()
        {
            // Ethernet doesn't support KeepAlive
        }
        /// <summary>
        /// DoKeepAlive is not supported, but Do_Write is supported
        /// </summary>
        public override void DoKeepAlive()
        {
            // Logs only and sends nothing. It is reached when NoCommunication_Connected handles a
            // KeepAlive message.
            loggerCtx.Error("The method DoKeepAlive() in ConnectionEthernet should not be invoked.");
        }
        /// <summary>
        /// Write the action
        /// </summary>
        public override void DoExecute(object p)
        {
            // The action comes from m_CurrentAction, which WriteText or WriteBytes set before the
            // ActionStart that led here.
            Action action = m_CurrentAction.Action;
            if (action == Action.Write)
            {
                // A dropped socket is reported as an open error with the address as detail. No FSM
                // message is fired on this path.
                if (!(m_ClientSocket.Connected))
                {
                    OnErrorOccurred(new ErrorEventArgs((int)Error.MajorErrors.ConnectionOpenEthernet, m_EthernetAddress));
                    return;
                }
                try
                {
                    // Text is ASCII-encoded, so "AB" becomes the two bytes 0x41 0x42.
                    byte[] WriteBuffer = m_CurrentAction.IsText ? Encoding.ASCII.GetBytes(m_CurrentAction.Text) : m_CurrentAction.Data;
                    // Any exception from this synchronous write goes to the catch and fires
                    // MajorError. Communication_Connected turns that into a move to
                    // Reconnecting_Connected.
                    m_ServerStream.Write(WriteBuffer, 0, WriteBuffer.Length);
                    // ActionFinished makes Communication_Connected reset its retries, set the
                    // selected action to None and return to NoCommunication_Connected.
                    fire((int)Message.ActionFinished);
                }
                catch
                {
                    fire((int)Message.MajorError);
                    loggerCtx.Error("Major error occured in DoExecute() in ConnectionEthernet");
                    return;
                }
            }
            else
            {
                // Only Write is handled; any other action throws out to the caller, the
                // Communication_Connected entry.
                throw new NotSupportedException("The action is not support yet.");
            }
        }
        /// <summary>
        /// DoReconnect isn't applicable to ethernet.
        /// </summary>
        public override void DoReconnect()
        {
            // Reports that this layer cannot reconnect. It fires no ReconnectSuccess or Fail
            // message itself.
            OnErrorOccurred(new ErrorEventArgs((int)Error.MajorErrors.NoSupportLayerReconnection));
        }
        public override void DoInitialize()
        {
            // Must run before DoConnect, which uses this client. Sizes and timeouts come from the
            // constructor's properties, defaulting to 4096 and 2048 bytes and 500 ms.
            m_ClientSocket = new TcpClient
            {
                ReceiveBufferSize = m_ReadBufferSize,
                ReceiveTimeout = m_ReadTimeout,
                SendBufferSize = m_WriteBufferSize,
                SendTimeout = m_WriteTimeout
            };
        }

        public override void DoFireEvent(int p)
        {
            switch (p)
            {
                // Success and Close need no work in this layer.
                case (int)Do.Event.Success:
                case (int)Do.Event.Close:
                    return;
                case (int)Do.Event.FailureOpen:
                    m_ErrorInfo = "Failed to open connection";
                    Logger.InfoFormat("DoFireEvent FailureOpen. Error Info: {0}", m_ErrorInfo);

                    OnErrorOccurred(new ErrorEventArgs((int)Error.MajorErrors.ConnectionOpenEthernet, m_ErrorInfo));
                    return;
                default:
                    // Any other event code throws, including FailureReconnect, which
                    // Reconnecting_Connected raises.
                    throw new NotSupportedException("The event is not implemented.");
            }
        }

        /// <summary>
        /// Will be retrieved outside context of this class to decide whether or not
        /// a connection layer will be re-connected
        /// </summary>
        /// <returns></returns>
        public override FSMMessages.Action GetSelectedAction()
        {
            // Needs m_CurrentAction to have been set by an earlier write. The states read it to
            // choose the reconnect target and the minor-error branch.
            return m_CurrentAction.Action;
        }
        public override void SetSelectedAction(FSMMessages.Action action)
        {
            // Changes the stored action in place; Communication_Connected sets it to None after a
            // finished write.
            m_CurrentAction.Action = action;
        }
        #endregion Protected methods: Interfacing the FSM and the Connection class

        private void ethernet_DataReceived(IAsyncResult result)
        {
            lock (m_ThisLock)
            {
                try
                {
                    // EndRead returns how many bytes this read put into m_ReadBuffer, at most the
                    // buffer's length.
                    int BytesRead = m_ServerStream.EndRead(result);
                    // Zero bytes: the remote side closed the connection, so the link is lost.
                    if (BytesRead == 0)
                    {
                        OnErrorOccurred(new ErrorEventArgs(ErrorCode.ConnectionFailure, m_EthernetAddress));
                        return;
                    }
                    // Only the first BytesRead bytes are decoded, after the buffer passes through
                    // CorrectAscii8Bit. With a 4096-byte buffer and 12 bytes received, a
                    // 12-character string is raised and older bytes past it are ignored.
                    string sMesg = System.Text.Encoding.ASCII.GetString(CorrectAscii8Bit(m_ReadBuffer), 0, BytesRead);
                    base.OnDataReceived(new DataReceivedEventArgs(sMesg));
                    m_ServerStream.Flush();
                    // The next read is queued only after the data has been passed on, which keeps
                    // received chunks in order.
                    m_ServerStream.BeginRead(m_ReadBuffer, 0, m_ReadBuffer.Length, ethernet_DataReceived, m_ServerStream);
                }
                catch
                {
                    // Any exception fires MajorError. No new read is queued after it, so receiving
                    // stops until the next DoConnect starts a read.
                    fire((int)Message.MajorError);
                    loggerCtx.Error("Major error occured in DoExecute() in ConnectionEthernet");
                    return;
                }
            }
        }
    }
}
