using Shared.Connection;
using Shared.MeterDatabase.Collections;

namespace Shared.Business.Connection
{
    /// <summary>
    /// Event delegate for a value written by a BaseCommandCreator
    /// </summary>
    /// <param name="success">result of the write</param>
    public delegate void ValueWrittenHandler(bool success);

    /// <summary>
    /// Event delegate for a value read by a BaseCommandCreator
    /// </summary>
    /// <param name="result">result of the read</param>
    public delegate void ValueReadHandler(ReadOrWriteResult result);
    /// <summary>
    /// Reports an error object raised during a read.
    /// </summary>
    public delegate void ReadErrorHandler(ErrorObject e);
}
