/*
 * A named version of a meter type, linked to meter objects through
 * MeterObject_has_MeterTypeVersion. It exposes the parent type's description and code through the
 * mt navigation, and a selection flag used only in memory.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;


namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class MeterTypeVersion : IEntity
    {
        /// <summary>
        /// Starting with an empty set keeps the navigation from being null on a version that is
        /// newly created.
        /// </summary>
        public MeterTypeVersion()
        {
            this.MeterObject_has_MeterTypeVersion = new HashSet<MeterObject_has_MeterTypeVersion>();
        }

        public long mtvId { get; set; }
        public long mtId { get; set; }
        public string mtvVersion { get; set; }

        public MeterType mt { get; set; }
        public ICollection<MeterObject_has_MeterTypeVersion> MeterObject_has_MeterTypeVersion { get; set; }

        /// <summary>
        /// Not mapped to the database, so the selection is lost when the entity is reloaded.
        /// </summary>
        [NotMapped]
        public bool IsSelected { get; set; }

        [NotMapped]
        public string mtDescription
        {
            // Reads through mt, so the parent MeterType must be loaded; with mt null, this and
            // Code throw NullReferenceException.
            get
            {
                return mt.mtDescription;
            }
        }        

        [NotMapped]
        public string Code
        {
            get
            {
                return this.mt.mtMeterTypeCode;
            }
        }
    }
}
