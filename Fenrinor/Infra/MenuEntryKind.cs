/*
 * Defines the two menu entry kinds a caller can pick: PRINT or EXPORT.
 */
using System.Xml.Serialization;

namespace Fenrinor.Infra
{
    public enum MenuEntryKind
    {
        PRINT,
        EXPORT
    }
}
