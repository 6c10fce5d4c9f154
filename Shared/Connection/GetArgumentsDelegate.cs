/*
 * Callback returning an argument array, accepted by one I1107.Write overload.
 */
namespace Shared.Connection
{
    public delegate string[] GetArgumentsDelegate();
}
