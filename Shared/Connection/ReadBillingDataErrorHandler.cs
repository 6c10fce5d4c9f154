/*
 * Parameterless delegate type of I1107's ReadBillingDataError event.
 */
namespace Shared.Connection
{
    public delegate void ReadBillingDataErrorHandler();
}
