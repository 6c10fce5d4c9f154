/*
 * Event payload wrapping the UtDatamessage list for a DataMessageReceived event; the list
 * reference is stored as given, including null.
 */
using System;
using System.Collections.Generic;

namespace Shared.Connection.Events
{
    /// <summary>
    /// Summary description for DataMessageReceivedEventArgs.
    /// </summary>
    public class DataMessageReceivedEventArgs : EventArgs
    {
        public List<UtDatamessage> Items { get; set; }

        public DataMessageReceivedEventArgs(List<UtDatamessage> items)
        {
            Items = items;
        }
    }
}
