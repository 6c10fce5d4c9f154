using static Connection_SS.FSMMessages;

namespace Shared.Connection
{
    /// <summary>
    /// Interface to the 1107 protocol connection state machine
    /// </summary>
    public interface ICtxConnection
    {
        /// <summary>
        /// Fire an event to connect to the serial port ontop of which this 1107 connection is being run
        /// </summary>
        void DoConnect();

        /// <summary>
        /// Fire an event to disconnect from the serial port ontop of which this 1107 connection is being run
        /// </summary>
        void DoDisconnect();

        /// <summary>
        /// Prepares the keep-alive mechanism that DoKeepAlive relies on.
        /// </summary>
        void InitializeKeepAlive();

        /// <summary>
        /// Sends one keep-alive to hold the meter session open.
        /// </summary>
        void DoKeepAlive();

        /// <summary>
        /// Executes the given object on the state machine. It is typed as object, so the caller
        /// must pass what the state machine expects.
        /// </summary>
        void DoExecute(object p);

        /// <summary>
        /// Reconnects after a lost link. Callers should check IsReconnectionAllowed before calling.
        /// </summary>
        void DoReconnect();

        /// <summary>
        /// Resets the state machine to its initial state.
        /// </summary>
        void DoInitialize();

        /// <summary>
        /// Fires a state machine event identified by an integer code.
        /// </summary>
        void DoFireEvent(int p);

        /// <summary>
        /// Returns the selected action to perform from the client application
        /// </summary>
        Action GetSelectedAction();

        /// <summary>
        /// Sets the selected action to perform from the client application
        /// </summary>
        /// <param name="action">Action to perform</param>
        void SetSelectedAction(Action action);

        /// <summary>
        /// Reset the counter for the number of communication retries allowed on a single device during a command execution
        /// </summary>
        void ResetCommunicationRetries();

        /// <summary>
        /// Returns true while the communication retry counter has not reached its limit.
        /// ResetCommunicationRetries restores the allowance.
        /// </summary>
        bool IsCommunicationRetryAllowed();

        /// <summary>
        /// Reset the counter for the number of disconnection/reconnection retries allowed on a single device during a command execution
        /// </summary>
        void ResetReconnectionRetries();

        /// <summary>
        /// Returns true while the reconnection counter has not reached its limit.
        /// ResetReconnectionRetries restores the allowance.
        /// </summary>
        bool IsReconnectionAllowed();
    }
}
