/*
 * Forms the base of every layer of a connection stack, with helpers that all layers share. Connect
 * links a layer to the one below in both directions. Writes go down through LowerLayer. Data,
 * status and errors from below arrive through the IConnectionClient handlers and by default go
 * straight on to the upper client, or are dropped when there is none. A layer's state machine is
 * attached with SetStateMachine and driven with fire. Two retry counters limit how often
 * communication and reconnection are tried, and layer settings come from a Hashtable with a
 * default for every missing or unreadable value.
 */
using System;
using System.Collections;
using System.IO;
using log4net;
using Shared.Connection.Events;
using Shared.Connection.StateMachine;
using Shared.Infra;
using ErrorEventArgs = Shared.Infra.ErrorEventArgs;

namespace Shared.Connection
{
    /// <summary>
    /// Base of every layer of a connection stack. A layer writes down through LowerLayer and passes
    /// what comes from below up to its upper client; layers with a state machine drive it with fire,
    /// and the machine calls back the Do* methods.
    /// </summary>
    public abstract class Connection : IConnection, IConnectionClient, ICtxConnection
    {
        /// <summary>
        /// One static logger shared by all layers, apart from each layer's LogWriter.
        /// </summary>
        public static readonly ILog loggerCtx = LogManager.GetLogger("Connection");

        /// <summary>
        /// Null until SetStateMachine is called; until then fire drops every message.
        /// </summary>
        private Connection_SS.ConnectionSS m_StateMachine;
        /// <summary>
        /// Null at the top of the stack, where the On* methods then do nothing.
        /// </summary>
        private IConnectionClient m_Upper;
        private int m_CommunicationRetries;
        private int m_ReconnectionRetries;

        protected Connection(Hashtable properties)
        {
            // GetType gives the concrete layer's class name, so state machine log lines show which
            // layer wrote them.
            LogWriter = new Log4NetTextWriter(LogManager.GetLogger("StateMachine"), GetType().Name);
        }

        public string Name { get; set; }

        public Connection LowerLayer { get; private set; }

        protected TextWriter LogWriter { get; private set; }

        #region Properties of the layer
        protected static string PropertyString(string defaultValue, Hashtable properties, string key)
        {
            // A missing table, a missing key, a value that is not a string and an empty string all
            // give the default; for example a null table with default "DevNull" returns "DevNull".
            string value = properties == null ? null : properties[key] as string;
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        protected static int PropertyInt(int defaultValue, Hashtable properties, string key)
        {
            int value;
            // Any text int.TryParse rejects gives the default: "9600" returns 9600, while "fast"
            // or a missing key returns defaultValue.
            return int.TryParse(PropertyString(null, properties, key), out value) ? value : defaultValue;
        }

        protected static bool PropertyBool(bool defaultValue, Hashtable properties, string key)
        {
            bool value;
            // bool.TryParse accepts "true" or "False" in any case; "1" or "yes" gives the default.
            return bool.TryParse(PropertyString(null, properties, key), out value) ? value : defaultValue;
        }
        #endregion

        #region Stack and state machine
        internal void SetStateMachine(Connection_SS.ConnectionSS stateMachine)
        {
            m_StateMachine = stateMachine;
        }

        protected void fire(int message)
        {
            // Every message is fired with both parameters zero.
            if (m_StateMachine != null)
            {
                m_StateMachine.fire(message, 0, 0);
            }
        }

        /// <summary>
        /// Puts this layer on top of the given one.
        /// </summary>
        public void Connect(Connection lower)
        {
            // LowerLayer is set before the back link, and any upper client the lower layer had
            // before is replaced by this layer.
            LowerLayer = lower;
            lower.ConnectUpper(this);
        }

        public void ConnectUpper(IConnectionClient client)
        {
            m_Upper = client;
        }

        public virtual void HasModemConnection()
        {
        }

        /// <summary>
        /// The protocol interface of the stack: the 1107 layer returns itself, other layers ask
        /// the layer below.
        /// </summary>
        public virtual I1107 GetInterface()
        {
            // The call walks down the stack until some layer overrides this method; a bottom layer
            // that does not override it returns null.
            return LowerLayer == null ? null : LowerLayer.GetInterface();
        }

        public static byte[] CorrectAscii8Bit(byte[] data)
        {
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // Clears the top bit of each byte, so 0xB1 becomes 0x31; the result is a new array
                // and data is left unchanged. A null array throws.
                result[i] = (byte)(data[i] & 0x7F);
            }
            return result;
        }
        #endregion

        #region Towards the upper client
        protected void OnDataReceived(DataReceivedEventArgs e)
        {
            if (m_Upper != null)
            {
                m_Upper.DataReceivedEventHandler(this, e);
            }
        }

        protected void OnStatusChanged(UTEnums.Status status)
        {
            if (m_Upper != null)
            {
                m_Upper.StatusChangedEventHandler(this, status);
            }
        }

        protected void OnErrorOccurred(ErrorEventArgs e)
        {
            if (m_Upper != null)
            {
                m_Upper.ErrorEventHandler(this, e);
            }
        }
        #endregion

        #region IConnectionClient: from the layer below, passed up unless a layer handles it
        public virtual void DataReceivedEventHandler(object sender, DataReceivedEventArgs e)
        {
            // The event goes up with this layer as sender, not the layer that raised it.
            OnDataReceived(e);
        }

        public virtual void ErrorEventHandler(object sender, ErrorEventArgs e)
        {
            OnErrorOccurred(e);
        }

        public virtual void StatusChangedEventHandler(object sender, UTEnums.Status status)
        {
            OnStatusChanged(status);
        }
        #endregion

        #region IConnection
        public abstract void Open();
        public abstract void Close();
        public abstract void WriteText(string sContent);
        public abstract void WriteBytes(byte[] baContent);

        public virtual void SwitchRS232Connection()
        {
            // Passed down until a layer overrides it; at the bottom of the stack it does nothing.
            if (LowerLayer != null)
            {
                LowerLayer.SwitchRS232Connection();
            }
        }

        public virtual void DisableModbus()
        {
            if (LowerLayer != null)
            {
                LowerLayer.DisableModbus();
            }
        }
        #endregion

        #region ICtxConnection
        public abstract void DoConnect();
        public abstract void DoDisconnect();
        public abstract void InitializeKeepAlive();
        public abstract void DoKeepAlive();
        public abstract void DoExecute(object p);
        public abstract void DoReconnect();
        public abstract void DoInitialize();
        public abstract void DoFireEvent(int p);
        public abstract Connection_SS.FSMMessages.Action GetSelectedAction();
        public abstract void SetSelectedAction(Connection_SS.FSMMessages.Action action);

        protected virtual int GetMaxCommunicationRetries()
        {
            // Allowed tries between resets; overriding layers change the limit.
            return 3;
        }

        protected virtual int GetMaxReconnectionRetries()
        {
            return 3;
        }

        public void ResetCommunicationRetries()
        {
            m_CommunicationRetries = 0;
        }

        /// <summary>
        /// Counts one retry and tells whether it is within the limit.
        /// </summary>
        public bool IsCommunicationRetryAllowed()
        {
            // The post-increment compares the old count: with the limit of 3, the first three
            // calls return true (0, 1 and 2 are below 3), and the fourth and every later call
            // return false until ResetCommunicationRetries sets the count back to zero.
            return m_CommunicationRetries++ < GetMaxCommunicationRetries();
        }

        public void ResetReconnectionRetries()
        {
            m_ReconnectionRetries = 0;
        }

        public bool IsReconnectionAllowed()
        {
            // Works like IsCommunicationRetryAllowed, with its own counter and its own limit.
            return m_ReconnectionRetries++ < GetMaxReconnectionRetries();
        }
        #endregion

        /// <summary>
        /// One step of a layer's work: the action, the text or bytes it sends and, for the 1107
        /// layer, its outcome, retries and the action that follows it.
        /// </summary>
        public class ActionInformation
        {
            /// <summary>
            /// Each action gets its own event arguments object.
            /// </summary>
            public CommunicationUpdateEventArgs args = new CommunicationUpdateEventArgs();

            public ActionInformation(Connection_SS.FSMMessages.Action action, string text)
            {
                Action = action;
                Text = text;
                IsText = true;
            }

            /// <summary>
            /// A byte action leaves IsText false and Text null.
            /// </summary>
            public ActionInformation(Connection_SS.FSMMessages.Action action, byte[] data)
            {
                Action = action;
                Data = data;
            }

            public Connection_SS.FSMMessages.Action Action { get; set; }
            public string Text { get; set; }
            public byte[] Data { get; private set; }
            public bool IsText { get; private set; }
            public bool Success { get; set; }
            public int Retries { get; set; }
            public int Nak { get; set; }
            public ActionInformation NextAction { get; set; }

            /// <summary>
            /// Appends an action at the end of the chain.
            /// </summary>
            public void Add(ActionInformation next)
            {
                // Walks to the last link first, so a.Add(c) on the chain a then b gives a then b
                // then c; any chain already behind c stays attached after it.
                ActionInformation last = this;
                while (last.NextAction != null)
                {
                    last = last.NextAction;
                }
                last.NextAction = next;
            }
        }
    }
}
