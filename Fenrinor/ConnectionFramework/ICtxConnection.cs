/*
 * Operations a connection state machine invokes on its context: connect, disconnect, keep-alive,
 * execute, reconnect, initialize and firing events. It also holds the selected Action and
 * reset/check pairs that gate communication and reconnection retries.
 */
using Connection_SS.FSMMessages;

namespace Fenrinor.ConnectionFramework
{
    public interface ICtxConnection
    {
        void DoConnect();
        void DoDisconnect();
        void InitializeKeepAlive();
        void DoKeepAlive();
        void DoExecute(object p);
        void DoReconnect();
        void DoInitialize();
        void DoFireEvent(int p);
        Action GetSelectedAction();
        void SetSelectedAction(Action action);

        void ResetCommunicationRetries();
        bool IsCommunicationRetryAllowed();
        void ResetReconnectionRetries();
        bool IsReconnectionAllowed();
    }
}
