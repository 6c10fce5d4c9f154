/*
 * One translation row of an ErrorCode, linked by ecId and ec. The lookups in ErrorCode match
 * ecdLanguage after trimming it.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ErrorCodeDescription : IEntity
    {
        public long ecdId { get; set; }
        public long ecId { get; set; }
        public string ecdLanguage { get; set; }
        public string ecdDescription { get; set; }
        public string ecdCaption { get; set; }

        public ErrorCode ec { get; set; }
    }
}
