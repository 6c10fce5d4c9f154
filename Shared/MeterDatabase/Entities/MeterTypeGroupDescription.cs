/*
 * One translated description of a MeterTypeGroup for one language. MeterTypeGroup picks it by
 * comparing its trimmed mtgdLanguage with the language wanted.
 */
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class MeterTypeGroupDescription : IEntity
    {
        public long mtgdId { get; set; }
        public long mtgId { get; set; }
        public string mtgdLanguage { get; set; }
        public string mtgdDescription { get; set; }

        public MeterTypeGroup mtg { get; set; }
    }
}
