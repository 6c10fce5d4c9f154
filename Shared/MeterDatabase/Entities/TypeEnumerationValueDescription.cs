/*
 * One language's display name for a TypeEnumerationValue, matched by TypeEnumerationValue on its
 * trimmed tevdLanguage.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class TypeEnumerationValueDescription : IEntity
    {
        public long tevdId { get; set; }
        public long tevId { get; set; }
        public string tevdLanguage { get; set; }
        public string tevdName { get; set; }

        public TypeEnumerationValue tev { get; set; }
    }
}
