/*
 * Delegate reporting a UTEnums.Status, with the same signature as
 * IConnectionClient.StatusChangedEventHandler.
 */
using static Shared.Infra.UTEnums;

namespace Shared.Connection
{
    public delegate void StatusChangedEventHandler(object sender, Status status);
}
