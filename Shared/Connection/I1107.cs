/*
 * Declares the operations of a meter communication session and the events through which its
 * results come back. The methods cover framework setup, device discovery, billing data, reads,
 * writes, a mode C password, breaking off and disconnecting. Every method except GetObjectFactory
 * returns void, so callers learn outcomes by subscribing to events such as DataMessageReceived,
 * ReadOrWriteFinished, CurrentActionFinished or ErrorReceived. GetObjectFactory hands out a
 * DataStructure1107Factory.
 */
using Shared.Infra;

namespace Shared.Connection
{
    public interface I1107
    {
        /// <summary>
        /// Executes a user sesion initial programming
        /// </summary>
        void EnableFrameworkForCommunication();

        /// <summary>
        /// Detect a meter in the communication port
        /// </summary>
        void DiscoverDevice();

        void DisconnectFromDevice();

        void BillingData();

        void Read(string command, string objectCode, string[] arguments, string password);

        void Read(string command, string objectCode, string[] arguments, string password, bool isLastItem);

        void Write(string command, string objectCode, string[] arguments, string password);

        void Write(string command, string objectCode, string[] arguments, string password, bool isWriteOnly,
            bool isLastWriteItem);

        /// <summary>
        /// Unlike the other Write overloads, this one takes a GetArgumentsDelegate, so its
        /// arguments come from invoking a callback rather than from an array passed in up front.
        /// </summary>
        void Write(string command, string objectCode, GetArgumentsDelegate getArguments, string password,
            bool isWriteOnly, bool isLastWriteItem);

        void SetModeCPassword(string password);

        void Break();

        event DataMessageReceivedHandler DataMessageReceived;
        event CommunicationUpdateHandler CommunicationUpdate;
        event ErrorEventHandler ErrorReceived;
        event MeterConnectedHandler MeterConnected;
        event ReadOrWriteFinishedHandler ReadOrWriteFinished;
        event MeterDisconnectedHandler MeterDisconnected;
        event CurrentActionFinishedHandler CurrentActionFinished;
        event CurrentActionStartedHandler CurrentActionStarted;
        event ActionBreakHandler ActionBreak;
        event ModeCPasswordIncorrectHandler ModeCPasswordIncorrect;
        event ReadBillingDataErrorHandler ReadBillingDataError;
        event HideActionControlsHandler HideActionControls;
        event CleanUpMeterObjectValueHandler CleanUpMeterObjectValue;

        DataStructure1107Factory GetObjectFactory();
    }
}
