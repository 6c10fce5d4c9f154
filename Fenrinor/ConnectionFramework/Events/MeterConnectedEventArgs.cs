/*
 * Carries the meter's identification line; the parameterless constructor leaves it null.
 */
using System;

namespace Fenrinor.ConnectionFramework.Events
{
    public class MeterConnectedEventArgs : EventArgs
    {
        public string IdentificationLine { get; set; }

        public MeterConnectedEventArgs()
        { }

        public MeterConnectedEventArgs(string ident)
        {
            IdentificationLine = ident;
        }
    }
}
