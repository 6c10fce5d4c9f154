namespace Fenrinor.Business.Connection
{
    /// <summary>
    /// MeterFunctionTreeNodeStatus structures.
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
