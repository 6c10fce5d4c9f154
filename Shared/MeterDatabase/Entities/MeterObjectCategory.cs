/*
 * Category for meter objects with a base mocDescription and per-language
 * MeterObjectCategoryDescription rows. Translation reads the cached active-language row through
 * ActiveMeterObjectCategoryDescription and falls back to mocDescription. GetDescription resolves
 * an explicit language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObjectCategory : IEntity
    {
        /// <summary>
        /// Last resolved translation row. It is null before the first read or when no row exists
        /// for the active language.
        /// </summary>
        private MeterObjectCategoryDescription _activeMeterObjectCategoryDescription;

        public MeterObjectCategory()
        {
            this.MeterObject = new HashSet<MeterObject>();
            this.MeterObjectCategoryDescription = new HashSet<MeterObjectCategoryDescription>();
        }

        public long mocId { get; set; }
        public string mocDescription { get; set; }

        public ICollection<MeterObject> MeterObject { get; set; }
        public ICollection<MeterObjectCategoryDescription> MeterObjectCategoryDescription { get; set; }
        
        [NotMapped]
        public MeterObjectCategoryDescription ActiveMeterObjectCategoryDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();
                // The cached row is reused only while its trimmed mocdLanguage still equals the
                // active language. For example, switching from "en" to "fr" forces a new search,
                // and no "fr" row leaves null.
                if (this._activeMeterObjectCategoryDescription == null || this._activeMeterObjectCategoryDescription.mocdLanguage.Trim() != lang)
                {
                    this._activeMeterObjectCategoryDescription = this.MeterObjectCategoryDescription.FirstOrDefault(d => d.mocdLanguage.Trim() == lang);
                }
                return this._activeMeterObjectCategoryDescription;
            }
            set { this._activeMeterObjectCategoryDescription = value; }
        }

        [NotMapped]
        public string Translation
        {
            get { return this.ActiveMeterObjectCategoryDescription?.mocdDescription ?? this.mocDescription; }
            // Writes reach only the active translation row; with none, the value is discarded and
            // mocDescription is unchanged.
            set { if (this.ActiveMeterObjectCategoryDescription != null) { this.ActiveMeterObjectCategoryDescription.mocdDescription = value; } }
        }

        public string GetDescription(string language)
        {
            // Only mocdLanguage is trimmed before comparing. No match returns mocDescription.
            MeterObjectCategoryDescription description = this.MeterObjectCategoryDescription.FirstOrDefault(x => x.mocdLanguage.Trim() == language);
            if (description == null)
            {
                return this.mocDescription;
            }

            return description.mocdDescription;
        }

    }
}
