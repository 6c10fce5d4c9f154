/*
 * A layer whose every operation is empty. It never writes, never changes status and never raises
 * data or errors upward, and GetSelectedAction always answers None.
 */
using System.Collections;

namespace Shared.Connection
{
    /// <summary>
    /// A layer that does nothing: writes go nowhere and nothing ever comes back.
    /// </summary>
    public class ConnectionDevNull : Connection
    {
        public ConnectionDevNull(Hashtable properties) : base(properties)
        {
            // The name comes from the "Name" property, with "DevNull" when that is missing or
            // empty.
            Name = PropertyString("DevNull", properties, "Name");
        }

        public override void Open() { }
        public override void Close() { }
        public override void WriteText(string sContent) { }
        public override void WriteBytes(byte[] baContent) { }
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
