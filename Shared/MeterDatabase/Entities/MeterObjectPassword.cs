/*
 * Named password referenced by meter actions, with per-language display names.
 * PasswordNameTranslated reads the cached MeterObjectPasswordDescription for the active language
 * and falls back to mopPasswordName. mopPasswordDecrypted converts between plain text and the
 * stored mopPassword through UTEncrypt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Shared.Infra;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectPassword : IEntity
    {
        private MeterObjectPasswordDescription _activeMeterObjectPasswordDescription;

        public MeterObjectPassword()
        {
            this.MeterAction = new HashSet<MeterAction>();
            this.MeterObjectPasswordDescription = new HashSet<MeterObjectPasswordDescription>();
        }

        public long mopId { get; set; }
        public string mopPasswordName { get; set; }
        public string mopPassword { get; set; }
        public string uniprogParamCode { get; set; }

        public ICollection<MeterAction> MeterAction { get; set; }
        public ICollection<MeterObjectPasswordDescription> MeterObjectPasswordDescription { get; set; }

        [NotMapped]
        public MeterObjectPasswordDescription ActiveMeterObjectPasswordDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();
                // Both the cache check and the search trim the active language as well as the
                // stored one, so " de" and "de" match.
                if (this._activeMeterObjectPasswordDescription == null || this._activeMeterObjectPasswordDescription.mopdLanguage.Trim() != lang.Trim())
                {
                    this._activeMeterObjectPasswordDescription = this.MeterObjectPasswordDescription.FirstOrDefault(d => d.mopdLanguage.Trim() == lang.Trim());
                }
                return this._activeMeterObjectPasswordDescription;
            }
            set { this._activeMeterObjectPasswordDescription = value; }
        }

        [NotMapped]
        public string PasswordNameTranslated
        {
            get { return this.ActiveMeterObjectPasswordDescription?.mopdPasswordName ?? this.mopPasswordName; }
            // The setter touches only the active translation row; without one, mopPasswordName
            // keeps its value and the new name is dropped.
            set { if (this.ActiveMeterObjectPasswordDescription != null) { this.ActiveMeterObjectPasswordDescription.mopdPasswordName = value; } }
        }

        [NotMapped]
        public string mopPasswordDecrypted
        {
            get
            {
                // Null, empty or whitespace-only stored values read as an empty string without
                // calling Decrypt.
                if (string.IsNullOrWhiteSpace(this.mopPassword))
                {
                    return string.Empty;
                }
                return UTEncrypt.Decrypt(this.mopPassword);
            }
            set
            {
                // Blank input is stored as an empty string rather than encrypted, so it reads back
                // as empty through the getter.
                this.mopPassword = !string.IsNullOrWhiteSpace(value) ? UTEncrypt.Encrypt(value) : string.Empty;
            }
        }
    }
}
