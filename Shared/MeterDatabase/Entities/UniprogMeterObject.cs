/*
 * Settings that mark how one meter object takes part in Uniprog, optionally per meter type. The
 * numeric flags hold the settings, and the computed properties read the object's code and the
 * type's default address through navigations that must be loaded.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class UniprogMeterObject : IEntity
    {
        public long umoId { get; set; }
        public long moId { get; set; }
        /// <summary>
        /// These are numeric flags; IsUniprogIncluded treats only a value of 1 as included.
        /// </summary>
        public long umoProgrammable { get; set; }
        public string umoParamCode { get; set; }
        public long umoPreconditionCheck { get; set; }
        public long umoReport { get; set; }
        public long umoWriteOnce { get; set; }
        /// <summary>
        /// The priority is optional and stays null when no ordering is given.
        /// </summary>
        public Nullable<long> umoPriority { get; set; }
        /// <summary>
        /// Nullable, so a setting may apply to no specific meter type, in which case mt is not set.
        /// </summary>
        public long? mtId { get; set; }

        public MeterObject mo { get; set; }
        public MeterType mt { get; set; }

        [NotMapped]
        public bool IsUniprogIncluded
        {
            get
            {
                return umoProgrammable == 1;
            }
        }

        [NotMapped]
        public string Code
        {
            get
            {
                // Throws NullReferenceException if mo has not been loaded.
                return this.mo.moCode;
            }
        }

        [NotMapped]
        public string UniprogDefaultAddress
        {
            get
            {
                // Dereferences mt, so reading this when there is no meter type, or when mt is not
                // loaded, throws NullReferenceException.
                return this.mt.uniprogDefaultAddress;
            }
        }

        [NotMapped]
        public string UniprogParamCode
        {
            get
            {
                return this.umoParamCode;
            }
        }

        [NotMapped]
        public string PasswordName
        {
            get
            {
                // Always empty.
                return string.Empty;
            }
        }
    }
}
