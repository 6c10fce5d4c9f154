/*
 * Error code with a base caption and description plus per-language ErrorCodeDescription rows.
 * TranslationCaption and TranslationDescription read through ActiveErrorCodeDescription, which
 * caches the row for the language given by SQLiteUnitOfWork and falls back to ecCaption and
 * ecDescription when no row matches. GetCaption and GetDescription do the same lookup for an
 * explicit language and leave the cache alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ErrorCode : IEntity
    {
        /// <summary>
        /// Cached translation row for the last active language. It is null before the first read
        /// and whenever no row matches.
        /// </summary>
        private ErrorCodeDescription _activeErrorCodeDescription;

        public ErrorCode()
        {
            this.ErrorCodeDescription = new HashSet<ErrorCodeDescription>();
        }

        public long ecId { get; set; }
        public string ecErrorId { get; set; }
        public string ecDescription { get; set; }
        public string ecCaption { get; set; }

        public ICollection<ErrorCodeDescription> ErrorCodeDescription { get; set; }

        [NotMapped]
        public ErrorCodeDescription ActiveErrorCodeDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();
                // Searches again when nothing is cached or the cached row's trimmed language
                // differs from the active one, e.g. a cached "de " stays valid for active "de".
                // When no row matches, the cache stays null and the search repeats on every read.
                if (this._activeErrorCodeDescription == null || this._activeErrorCodeDescription.ecdLanguage.Trim() != lang.Trim())
                {
                    this._activeErrorCodeDescription = this.ErrorCodeDescription.FirstOrDefault(d => d.ecdLanguage.Trim() == lang);
                }
                return this._activeErrorCodeDescription;
            }
            set { this._activeErrorCodeDescription = value; }
        }

        [NotMapped]
        public string TranslationCaption
        {
            get { return this.ActiveErrorCodeDescription?.ecdCaption ?? this.ecCaption; }
            // Writes go only to the active translation row. When there is none, the value is
            // discarded and ecCaption is left unchanged.
            set { if (this.ActiveErrorCodeDescription != null) { this.ActiveErrorCodeDescription.ecdCaption = value; } }
        }

        [NotMapped]
        public string TranslationDescription
        {
            get { return this.ActiveErrorCodeDescription?.ecdDescription ?? this.ecDescription; }
            set { if (this.ActiveErrorCodeDescription != null) { this.ActiveErrorCodeDescription.ecdDescription = value; } }
        }

        public string GetCaption(string language)
        {
            // Only the stored language is trimmed, so the argument must already be trimmed to
            // match. No match falls back to ecCaption.
            ErrorCodeDescription description = this.ErrorCodeDescription.FirstOrDefault(x => x.ecdLanguage.Trim() == language);
            if (description == null)
            {
                return this.ecCaption;
            }

            return description.ecdCaption;
        }

        public string GetDescription(string language)
        {
            ErrorCodeDescription description = this.ErrorCodeDescription.FirstOrDefault(x => x.ecdLanguage.Trim() == language);
            if (description == null)
            {
                return this.ecDescription;
            }

            return description.ecdDescription;
        }
    }
}
