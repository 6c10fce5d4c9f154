/*
 * Outcome delivered to ReadOrWriteFinishedHandler for a read or write.
 */
namespace Fenrinor.ConnectionFramework
{
	public enum ReadOrWriteResult
	{
		Ok,
		Error,
		ReconnectFailed
	}
}
