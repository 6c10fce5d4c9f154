namespace Shared.Infra
{
    /// <summary>
    /// Contains values that describe different type of menu entries.
    /// </summary>
    public enum MenuEntryKind
    {
        PRINT,

        EXPORT,
    }
}
