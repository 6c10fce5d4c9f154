/*
 * Event payload naming a state-machine action from Connection_SS.FSMMessages together with whether
 * it succeeded and, optionally, whether it was write-only; every property stays settable after
 * construction.
 */
using static Connection_SS.FSMMessages;
using System;

namespace Shared.Connection.Events
{
    /// <summary>
    /// Summary description for CurrentActionEventArgs.
    /// </summary>
    public class CurrentActionEventArgs : EventArgs
    {
        //members
        public Connection_SS.FSMMessages.Action Action { get; set; }
        public bool Success { get; set; }
        public bool WriteOnly { get; set; }


        //constructor
        public CurrentActionEventArgs(Connection_SS.FSMMessages.Action action, bool success)
        {
            // The two-argument constructor leaves WriteOnly at its default of false.
            Action = action;
            Success = success;
        }

        public CurrentActionEventArgs(Connection_SS.FSMMessages.Action action, bool success, bool writeOnly)
        {
            Action = action;
            Success = success;
            WriteOnly = writeOnly;
        }
    }
}
