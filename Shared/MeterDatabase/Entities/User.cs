/*
 * An application user with a name, a language and an optional administrator flag, linked to meter
 * type groups through UserXMeterTypeGroup. The password is stored encrypted, and
 * userPasswordDecrypted converts it with UTEncrypt on each get and set.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Shared.Infra;
using System.Collections.Generic;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class User : IEntity
    {
        public User()
        {
            this.UserXMeterTypeGroup = new HashSet<UserXMeterTypeGroup>();
        }

        public long userId { get; set; }
        public string userName { get; set; }
        public string userPassword { get; set; }
        public string userLanguage { get; set; }
        /// <summary>
        /// Nullable, so a user may have no administrator value recorded at all.
        /// </summary>
        public long? userIsAdministrator { get; set; }

        public ICollection<UserXMeterTypeGroup> UserXMeterTypeGroup { get; set; }

        [NotMapped]
        public string userPasswordDecrypted
        {
            get
            {
                // A null, empty or whitespace-only stored password reads back as an empty string,
                // and Decrypt is not called.
                if (string.IsNullOrWhiteSpace(this.userPassword))
                {
                    return string.Empty;
                }
                else
                {
                    return UTEncrypt.Decrypt(this.userPassword);
                }
            }
            set
            {
                // Blank input stores an empty string rather than an encrypted blank, which keeps
                // the getter's empty-string case consistent.
                this.userPassword = !string.IsNullOrWhiteSpace(value) ? UTEncrypt.Encrypt(value) : string.Empty;
            }
        }
    }
}
