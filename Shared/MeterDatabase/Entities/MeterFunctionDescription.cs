/*
 * One translated description of a MeterFunction, linked by mfId and mf and matched on trimmed
 * mfdLanguage.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterFunctionDescription : IEntity
    {
        public long mfdId { get; set; }
        public long mfId { get; set; }
        public string mfdLanguage { get; set; }
        public string mfdDescription { get; set; }
                
        public MeterFunction mf { get; set; }
    }
}
