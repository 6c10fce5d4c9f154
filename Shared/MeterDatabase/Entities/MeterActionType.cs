/*
 * Action type row with a name and an access type that owns the MeterAction rows using it. That
 * collection starts as an empty HashSet.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterActionType : IEntity
    {
        public MeterActionType()
        {
            this.MeterAction = new HashSet<MeterAction>();
        }

        public long matId { get; set; }
        public string matName { get; set; }
        public string matAccessType { get; set; }

        public ICollection<MeterAction> MeterAction { get; set; }

        /// <summary>
        /// IsTransient is NotMapped, so it exists only on the in-memory instance and is never
        /// stored.
        /// </summary>
        [NotMapped]
        public bool IsTransient { get; set; }
    }
}
