/*
 * Pairs a command string with an integer timeout in two public, mutable fields.
 */
namespace Shared.Connection
{
    internal class CommandInfo
    {
        public CommandInfo(string command, int timeout)
        {
            Command = command;
            Timeout = timeout;
        }

        public string Command;
        public int Timeout;
    }
}
