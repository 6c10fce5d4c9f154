/*
 * Wraps the received data messages; the list reference is stored as given.
 */
using System;
using System.Collections.Generic;

namespace Fenrinor.ConnectionFramework.Events
{
    public class DataMessageReceivedEventArgs : EventArgs
    {
        public List<UtDatamessage> Items { get; set; }

        public DataMessageReceivedEventArgs(List<UtDatamessage> items)
        {
            Items = items;
        }
    }
}
