/*
 * Parameterless delegate type of I1107's HideActionControls event.
 */
namespace Shared.Connection
{
    public delegate void HideActionControlsHandler();
}
