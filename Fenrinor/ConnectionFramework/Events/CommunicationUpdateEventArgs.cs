/*
 * Progress report for communication: an action label, a completion percentage and a success flag.
 * These can be set through the constructor or through the properties afterwards.
 */
using System;

namespace Fenrinor.ConnectionFramework.Events
{
    public class CommunicationUpdateEventArgs : EventArgs
    {
        public string Action { get; set; }
        public int PercentDone { get; set; }
        public bool Success { get; set; }

        public CommunicationUpdateEventArgs()
        {
        }

        public CommunicationUpdateEventArgs(bool success, int percentDone, string action)
        {
            Success = success;
            PercentDone = percentDone;
            Action = action;
        }
    }
}
