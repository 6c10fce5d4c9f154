/*
 * Reports an Action from the FSM message namespace together with its outcome, for both the
 * action-started and action-finished handlers.
 */
using Connection_SS.FSMMessages;
using System;
using Action = Connection_SS.FSMMessages.Action;

namespace Fenrinor.ConnectionFramework.Events
{
    public class CurrentActionEventArgs : EventArgs
    {
        public Action Action { get; set; }
        public bool Success { get; set; }
        public bool WriteOnly { get; set; }

        /// <summary>
        /// WriteOnly keeps its default of false with this constructor.
        /// </summary>
        public CurrentActionEventArgs(Action action, bool success)
        {
            Action = action;
            Success = success;
        }

        public CurrentActionEventArgs(Action action, bool success, bool writeOnly)
        {
            Action = action;
            Success = success;
            WriteOnly = writeOnly;
        }
    }
}
