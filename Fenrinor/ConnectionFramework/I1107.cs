/*
 * Declares the operations a device session exposes and the events it raises. Every operation
 * returns void, so callers learn about progress, results and errors only through the events. Reads
 * and writes take a command, an object code, arguments and a password. Some overloads add boolean
 * flags named for write-only items and for the last item. One Write overload takes a
 * GetArgumentsDelegate instead of a fixed array. GetObjectFactory hands out the
 * DataStructure1107Factory associated with the session.
 */
using Connection_SS.FSMMessages;
using Fenrinor.ConnectionFramework.Events;
using Fenrinor.Infra;

namespace Fenrinor.ConnectionFramework
{
	public interface I1107
	{
		void EnableFrameworkForCommunication();
		void DiscoverDevice();
		void DisconnectFromDevice();
		void BillingData();
		void Read(string command, string objectCode, string[] arguments, string password);
		void Read(string command, string objectCode, string[] arguments, string password, bool isLastItem);
		void Write(string command, string objectCode, string[] arguments, string password);
		void Write(string command, string objectCode, string[] arguments, string password, bool isWriteOnly, bool isLastWriteItem);
		void Write(string command, string objectCode, GetArgumentsDelegate getArguments, string password, bool isWriteOnly, bool isLastWriteItem);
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
