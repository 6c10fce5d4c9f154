/*
 * Event payload for progress reports, holding an action label, a percentage done and a success
 * flag that either constructor or later assignments set.
 */
using System;

namespace Shared.Connection.Events
{
    public class CommunicationUpdateEventArgs : EventArgs
    {
        public string Action { get; set; }
        /// <summary>
        /// No range check is made, so any int is accepted.
        /// </summary>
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
