/*
 * A named enumeration type that owns its allowed values and is referenced by the meter objects
 * that use it.
 */
using System.ComponentModel;
using System.Collections.Generic;
namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class TypeEnumeration : IEntity
    {
        /// <summary>
        /// Both navigations start as empty sets, so code can add to them or enumerate them before
        /// anything is loaded.
        /// </summary>
        public TypeEnumeration()
        {
            this.MeterObject = new HashSet<MeterObject>();
            this.TypeEnumerationValue = new HashSet<TypeEnumerationValue>();
        }

        public long teId { get; set; }
        public string teName { get; set; }

        public ICollection<MeterObject> MeterObject { get; set; }
        public ICollection<TypeEnumerationValue> TypeEnumerationValue { get; set; }
    }
}
