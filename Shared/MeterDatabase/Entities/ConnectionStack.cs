/*
 * Stack row keyed by csId with a name and a type. Its ConnectionLayer collection starts as an
 * empty HashSet, so callers can iterate it or add to it before any related rows are loaded.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ConnectionStack : IEntity
    {
        public ConnectionStack()
        {
            this.ConnectionLayer = new HashSet<ConnectionLayer>();
        }

        public long csId { get; set; }
        public string csName { get; set; }
        public string csType { get; set; }

        public ICollection<ConnectionLayer> ConnectionLayer { get; set; }
    }
}
