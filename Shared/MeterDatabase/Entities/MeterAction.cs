/*
 * Links a MeterObject (moId) to a MeterActionType (matId) and to an optional MeterObjectPassword
 * through the nullable mopId.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterAction : IEntity
    {
        public long maId { get; set; }
        public long? mopId { get; set; }
        public long moId { get; set; }
        public long matId { get; set; }
        public MeterActionType mat { get; set; }
        public MeterObject mo { get; set; }
        public MeterObjectPassword mop { get; set; }

        /// <summary>
        /// Both NotMapped names return null when their navigation is not loaded, or, for mop, when
        /// no password is set. mopName gives the password's name in the active language.
        /// </summary>
        [NotMapped]
        public string matName
        {
            get { return mat?.matName; }
        }

        [NotMapped]
        public string mopName
        {
            get { return mop?.PasswordNameTranslated; }
        }
    }
}
