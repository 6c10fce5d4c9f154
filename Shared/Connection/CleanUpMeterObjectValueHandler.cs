/*
 * Parameterless delegate type used by the CleanUpMeterObjectValue event of I1107.
 */
namespace Shared.Connection
{
    public delegate void CleanUpMeterObjectValueHandler();
}
