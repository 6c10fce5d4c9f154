using Shared.Infra;
using static Shared.Infra.UTEnums;

namespace Shared.Connection
{
    //virtual component to allow connection to and manipulation of a port without
    //knowledge and requirement of a UI
    public interface IConnectionClient
    {
        /// <summary>
        /// Event handler for a DataReceivedEvent event, triggered when telegram has arrived
        /// </summary>
        /// <param name="sender">The object triggering this event</param>
        /// <param name="e">Relevent information at the time</param>
        void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);

        /// <summary>
        /// Event handler for ErrorEvent event, triggered when an error has occured
        /// </summary>
        /// <param name="sender">The object triggering this event</param>
        /// <param name="e">Relevent information at the time</param>
        void ErrorEventHandler(object sender, ErrorEventArgs e);

        /// <summary>
        /// Event handler for a StatusChangedEvent event
        /// </summary>
        /// <param name="sender">The object triggering this event</param>
        /// <param name="status">Relevent information at the time</param>
        void StatusChangedEventHandler(object sender, Status status);
    }
}
