/*
 * Parameterless delegate type used by the ActionBreak event of I1107.
 */
namespace Shared.Connection
{
    public delegate void ActionBreakHandler();
}
