/*
 * Inserts a logging layer into a connection stack. Open, close and write calls are logged and then
 * passed down to LowerLayer. Data, error and status events from below are logged and then raised
 * again for the layer above. Each of these calls runs under the lock supplied by the factory, so
 * the logging and the forwarding happen as one step against other layers sharing that lock. Entry
 * and exit messages can be switched off separately, and each carries the layer's ID as a prefix.
 */
using System;
using System.Text;
using System.Collections;
using log4net;
using Fenrinor.Infra;

namespace Fenrinor.ConnectionFramework
{
    /// <summary>
    /// Summary description for ConnectionLogger.
    /// </summary>
    public class ConnectionLogger : Connection
    {
        /// <summary>
        /// Open and close are logged through Control; writes, as well as incoming data, errors and
        /// status changes, all go through Output.
        /// </summary>
        private static readonly ILog loggerInput = LogManager.GetLogger("Input");
        private static readonly ILog loggerOutput = LogManager.GetLogger("Output");
        private static readonly ILog loggerControl = LogManager.GetLogger("Control");

        private string ID;
        bool showEntry;
        bool showExit;

        /// <summary>
        /// The constructor replaces this initial object with the caller's lock, so the instance
        /// locks on the shared object.
        /// </summary>
        private object thisLock = new Object();

        public ConnectionLogger(Hashtable properties, object thisLock) : base(properties)
        {
            this.thisLock = thisLock;
            Name = "Logger";

            // Missing properties fall back to the ID "NotSet", with both entry and exit logging
            // switched on.
            ID = PropertyString("NotSet", properties, "ID");

            showEntry = PropertyBool(true, properties, "ShowEntry");
            showExit = PropertyBool(true, properties, "ShowExit");
        }

        public override void Open()
        {
            lock (thisLock)
            {
                EntryLog(loggerControl, FormatText("Connection Opening"));
                LowerLayer.Open();
                ExitLog(loggerControl, FormatText("Connection Opened"));
            }
        }

        public override void Close()
        {
            lock (thisLock)
            {
                EntryLog(loggerControl, FormatText("Connection Closing"));
                LowerLayer.Close();
                ExitLog(loggerControl, FormatText("Connection Closed"));
            }
        }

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
                EntryLog(loggerOutput, FormatText("Writing with bytearray."));
                LowerLayer.WriteBytes(baContent);
                ExitLog(loggerOutput, FormatText("Write Done"));
            }
        }

        /// <summary>
        /// The lock is still held while OnDataReceived runs the handlers of the layer above. C#
        /// locks are re-entrant on one thread, so a handler that calls back into this layer on the
        /// same thread does not block.
        /// </summary>
        public override void DataReceivedEventHandler(object sender, DataReceivedEventArgs e)
        {
            lock (thisLock)
            {
                if (e.IsText)
                {
                    string str = "DataReceived entry, string: " + ISO1155.StringPrintable(e.Text);
                    EntryLog(loggerOutput, FormatText(str));
                }
                else
                {
                    string str = "DataReceived entry, no text";
                    EntryLog(loggerOutput, FormatText(str));
                }
                OnDataReceived(e);
                ExitLog(loggerOutput, FormatText("DataReceived exit"));
            }
        }

        /// <summary>
        /// ErrorText.GetStringByID turns the event's ID into the logged text; the event itself is
        /// passed on unchanged.
        /// </summary>
        public override void ErrorEventHandler(object sender, ErrorEventArgs e)
        {
            lock (thisLock)
            {
                string str = string.Format("ErrorReceived entry, error text: {0}",
                    ErrorText.GetStringByID(e.ID));
                EntryLog(loggerOutput, FormatText(str));
                OnErrorOccurred(e);
                ExitLog(loggerOutput, FormatText("ErrorReceived exit"));
            }
        }

        public override void StatusChangedEventHandler(object sender, UTEnums.Status status)
        {
            lock (thisLock)
            {
                string str = string.Format("Status changed entry, status: {0}",
                    status.ToString());
                EntryLog(loggerOutput, FormatText(str));
                OnStatusChanged(status);
                ExitLog(loggerOutput, FormatText("StatusChanged exit"));
            }
        }

        /// <summary>
        /// Puts the layer ID in brackets before the message: ID "A" and "Write Done" give "[A]
        /// Write Done".
        /// </summary>
        private string FormatText(string s)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("[{0}] {1}", ID, s);
            return sb.ToString();
        }
        /// <summary>
        /// Entry and exit messages are written at Info level, and only when the matching ShowEntry
        /// or ShowExit flag is set.
        /// </summary>
        private void EntryLog(ILog logger, string s)
        {
            if (showEntry)
            {
                logger.Info(s);
            }
        }

        private void ExitLog(ILog logger, string s)
        {
            if (showExit)
            {
                logger.Info(s);
            }
        }

        /// <summary>
        /// This layer has no connection of its own, so these state-machine steps do nothing.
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
        /// Passed straight down, without taking the lock and without logging.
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

        /// <summary>
        /// Reports no selected action, and SetSelectedAction ignores its argument.
        /// </summary>
        public override Connection_SS.FSMMessages.Action GetSelectedAction()
        {
            return Connection_SS.FSMMessages.Action.None;
        }

        public override void SetSelectedAction(Connection_SS.FSMMessages.Action action)
        {
        }
    }
}
