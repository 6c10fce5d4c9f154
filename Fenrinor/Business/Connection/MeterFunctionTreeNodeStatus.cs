namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// Status of a tree node derived from its values by UpdateStatus.
    /// </summary>
    public enum MeterFunctionTreeNodeStatus
    {
        Default,
        Changed,
        Read,
    }
}
