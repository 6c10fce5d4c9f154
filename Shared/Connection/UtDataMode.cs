/*
 * Data mode values: ReadOut is 0, then Programming, then NotSet.
 */
namespace Shared.Connection
{
    public enum UtDataMode
    {
        ReadOut = 0,
        Programming,
        NotSet
    }
}
