/*
 * Event payload holding an identification line for the MeterConnected event; the parameterless
 * constructor leaves that line null.
 */
using System;

namespace Shared.Connection.Events
{
    /// <summary>
    /// Summary description for MeterConnectedEventArgs.
    /// </summary>
    public class MeterConnectedEventArgs : EventArgs
    {
        public string IdentificationLine { get; set; }

        public MeterConnectedEventArgs()
        {
        }

        public MeterConnectedEventArgs(string ident)
        {
            IdentificationLine = ident;
        }
    }
}
