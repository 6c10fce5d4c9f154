using System;

namespace Shared.Infra
{
    /// <summary>
    /// Carries the number of an error and the values its text is formatted with.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public int ID { get; private set; }
        public object[] Args { get; private set; }

        public ErrorEventArgs(int id, params object[] args)
        {
            ID = id;
            Args = args;
        }
    }
}
