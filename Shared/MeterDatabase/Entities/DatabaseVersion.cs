/*
 * Row holding content and structure version strings. ToString joins them for display, e.g.
 * structure "3" and content "7" give "structure: 3 content: 7", and a null field shows as nothing.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DatabaseVersion : IEntity
    {
        public long dvId { get; set; }
        public string dvContentVersion { get; set; }
        public string dvStructureVersion { get; set; }

        public override string ToString()
        {
            return "structure: " + dvStructureVersion + " content: " + dvContentVersion;
        }
    }
}
