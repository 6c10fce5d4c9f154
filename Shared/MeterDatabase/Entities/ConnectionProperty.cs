/*
 * Key/value row attached through clId to a ConnectionLayer. The three NotMapped properties read
 * names and types through the cl navigation, so cl must be loaded before they are read, and so
 * must cl.cs for csName and csType.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ConnectionProperty : IEntity
    {
        public long cpId { get; set; }
        public long clId { get; set; }
        public string cpKey { get; set; }
        public string cpValue { get; set; }
        public ConnectionLayer cl { get; set; }

        [NotMapped]
        public string csName { get { return this.cl.cs.csName; } }
        [NotMapped]
        public string csType { get { return this.cl.cs.csType; } }
        [NotMapped]
        public string clType { get { return this.cl.clType; } }
    }
}
