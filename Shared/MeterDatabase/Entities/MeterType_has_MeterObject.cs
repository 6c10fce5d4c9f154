/*
 * Join row between a meter type and a meter object, carrying read and write permission flags. It
 * passes through the object's code and name from the mo navigation, which must be loaded first.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class MeterType_has_MeterObject : IEntity
    {
        public long mt_has_moId { get; set; }
        public long mtId { get; set; }
        public long moId { get; set; }
        /// <summary>
        /// These are stored as numbers, and only the value 1 grants the permission; 0, 2 or any
        /// other value reads as not allowed.
        /// </summary>
        public long moRead { get; set; }
        public long moWrite { get; set; }

        public MeterObject mo { get; set; }
        public MeterType mt { get; set; }

        [NotMapped]
        public string moCode
        {
            get
            {
                // Throws NullReferenceException if mo has not been loaded, and the same holds for
                // moName.
                return this.mo.moCode;
            }
        }

        [NotMapped]
        public string moName
        {
            get
            {
                return this.mo.moName;
            }
        }

        [NotMapped]
        public bool ReadAllowed
        {
            get
            {
                return this.moRead == 1;
            }
        }

        [NotMapped]
        public bool WriteAllowed
        {
            get
            {
                return this.moWrite == 1;
            }
        }

        [NotMapped]
        public bool ResetAllowed
        {
            // Reset permission comes from the moWrite column, so it is always equal to
            // WriteAllowed.
            get
            {
                return this.moWrite == 1;
            }
        }
    }
}
