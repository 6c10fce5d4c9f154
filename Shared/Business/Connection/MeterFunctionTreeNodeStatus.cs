/*
 * Node states for the meter function tree, where Empty aliases Default and Downloaded aliases
 * Read.
 */
namespace Shared.Business.Connection
{
    public enum MeterFunctionTreeNodeStatus
    {
        Default = 0,
        Read = 1,
        Changed = 2,
        Empty = Default,
        Downloaded = Read,
    }
}
