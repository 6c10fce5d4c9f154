namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// Status of a tree node derived from its values by UpdateStatus.
    /// </summary>
    public enum MeterFunctionTreeNodeStatus : int
    {
        /// <summary>
        /// node status to render the node using the default color
        /// </summary>
        Default = 0,

        /// <summary>
        /// node status to render the node using the 'Read' color.
        /// </summary>
        Read = 1,

        /// <summary>
        /// node status to render the node using the 'Changed' color.
        /// </summary>
        Changed = 2
    }

}
