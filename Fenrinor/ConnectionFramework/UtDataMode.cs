/*
 * Session data mode: read-out, programming, or not yet chosen.
 */
namespace Fenrinor.ConnectionFramework
{
    public enum UtDataMode
    {
        ReadOut,
        Programming,
        NotSet
    }
}
