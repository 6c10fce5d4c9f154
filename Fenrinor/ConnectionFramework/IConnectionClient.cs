using Fenrinor.Infra;
using Fenrinor.Infra.UTEnums;
namespace Fenrinor.ConnectionFramework
{
    /// <summary>
    /// Callback side of IConnection; an implementation is registered through
    /// IConnection.ConnectUpper and receives data, errors and status changes.
    /// </summary>
    public interface IConnectionClient
    {
        ///<summary>
        /// Data has been received on the connection
        ///</summary>
        void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);

        ///<summary>
        /// Error when transferring data over the connection
        ///</summary>
        void ErrorEventHandler(object sender, ErrorEventArgs e);

        ///<summary>
        /// Status of connection has changed
        ///</summary>
        void StatusChangedEventHandler(object sender, Status status);
    }
}
