/*
 * Signatures for the callbacks that the connection framework raises. Most carry a sender and an
 * argument object; several take no parameters at all. ReadOrWriteFinishedHandler passes only a
 * ReadOrWriteResult. GetArgumentsDelegate is the one delegate that returns a value.
 */
using Fenrinor.ConnectionFramework.Events;
using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;

namespace Fenrinor.ConnectionFramework
{
	public delegate void DataMessageReceivedHandler(object sender, DataMessageReceivedEventArgs e);
	public delegate void CommunicationUpdateHandler(object sender, CommunicationUpdateEventArgs e);
	public delegate void MeterConnectedHandler(object sender, MeterConnectedEventArgs e);
	public delegate void ReadOrWriteFinishedHandler(ReadOrWriteResult result);
	public delegate void MeterDisconnectedHandler();
	public delegate void CurrentActionFinishedHandler(object sender, CurrentActionEventArgs e);
	public delegate void CurrentActionStartedHandler(object sender, CurrentActionEventArgs e);
	public delegate void ActionBreakHandler();
	public delegate void ModeCPasswordIncorrectHandler();
	public delegate void ReadBillingDataErrorHandler();
	public delegate void HideActionControlsHandler();
	public delegate void CleanUpMeterObjectValueHandler();
	/// <summary>
	/// Accepted by one Write overload of I1107 in place of a fixed string array, so the arguments
	/// come from a call to this delegate.
	/// </summary>
	public delegate string[] GetArgumentsDelegate();
	public delegate void StatusChangedEventHandler(object sender, Status status);
	public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
}
