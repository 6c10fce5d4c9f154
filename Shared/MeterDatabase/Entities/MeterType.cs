/*
 * Meter type row with a description, mtVDEWRegEx, several code fields, an optional MeterTypeGroup,
 * and collections of versions, translations and object links. ActiveMeterTypeDescription caches
 * the MeterTypeDescription for the active language. Translation and ImagePath read from that row
 * and fall back to mtDescription and the in-memory mtImagePath. GetDescription and GetImagePath
 * look up an explicit language instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterType : IEntity
    {
        private MeterTypeDescription _activeMeterTypeDescription;

        /// <summary>
        /// Collections start as empty HashSets, so lookups need no null checks before loading.
        /// </summary>
        public MeterType()
        {
			this.MeterObjectUnusualFormat = new HashSet<MeterObjectUnusualFormat>();
			this.MeterTypeDescription = new HashSet<MeterTypeDescription>();
            this.MeterTypeVersion = new HashSet<MeterTypeVersion>();
			this.MeterType_has_MeterObject = new HashSet<MeterType_has_MeterObject>();
            this.UniprogMeterObject = new HashSet<UniprogMeterObject>();
        }

        public long mtId { get; set; }
        public string mtDescription { get; set; }
        public string mtVDEWRegEx { get; set; }
		public string mtManufacturerCode { get; set; }
		public string mtMeterTypeCode { get; set; }
		public string mtMeterObjectCode { get; set; }
		public string mtMeterObjectValue { get; set; }
        public string uniprogDefaultAddress { get; set; }
        public long? mtgId { get; set; }

        public MeterTypeGroup mtg { get; set; }
        public ICollection<MeterObjectUnusualFormat> MeterObjectUnusualFormat { get; set; }
		public ICollection<MeterTypeDescription> MeterTypeDescription { get; set; }
        public ICollection<MeterTypeVersion> MeterTypeVersion { get; set; }
		public ICollection<MeterType_has_MeterObject> MeterType_has_MeterObject { get; set; }
        public ICollection<UniprogMeterObject> UniprogMeterObject { get; set; }

        [NotMapped]
        public MeterTypeDescription ActiveMeterTypeDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();
                // Searches again when the cache is empty or its trimmed mtdLanguage differs from
                // the active language. A missing row leaves null, and the search repeats on every
                // read.
                if (this._activeMeterTypeDescription == null || this._activeMeterTypeDescription.mtdLanguage.Trim() != lang)
                {
                    this._activeMeterTypeDescription = this.MeterTypeDescription.FirstOrDefault(d => d.mtdLanguage.Trim() == lang);
                }
                return this._activeMeterTypeDescription;
            }
            set { this._activeMeterTypeDescription = value; }
        }

        [NotMapped]
        public string Description
        {
            // Always the untranslated mtDescription, unlike Translation.
            get { return this.mtDescription; }
        }

        [NotMapped]
        public string Translation
        {
            get { return this.ActiveMeterTypeDescription?.mtdDescription ?? this.mtDescription; }
            // Without an active translation row, the assigned text is dropped and mtDescription is
            // left as it was.
            set { if (this.ActiveMeterTypeDescription != null) { this.ActiveMeterTypeDescription.mtdDescription = value; } }
        }

        /// <summary>
        /// mtImagePath is NotMapped, so it holds a path only on this instance and is lost when the
        /// entity is reloaded.
        /// </summary>
        [NotMapped]
        public string mtImagePath { get; set; }

        [NotMapped]
        public string ImagePath
        {
            get { return this.ActiveMeterTypeDescription?.mtdImage ?? this.mtImagePath; }
            // With an active row, null becomes string.Empty in mtdImage. Without one, the value
            // goes to mtImagePath, which the getter then returns.
            set { if (this.ActiveMeterTypeDescription != null) { this.ActiveMeterTypeDescription.mtdImage = value ?? string.Empty; } else { this.mtImagePath = value; } }
        }

        public string GetDescription(string language)
        {
            MeterTypeDescription description = this.MeterTypeDescription.FirstOrDefault(mt => mt.mtdLanguage.Trim() == language);
            if (description == null)
            {
                return this.mtDescription;
            }

            return description.mtdDescription;
        }

        public string GetImagePath(string language)
        {
            // Unlike ImagePath, no matching row yields string.Empty rather than mtImagePath. The
            // language argument is compared untrimmed.
            MeterTypeDescription description = this.MeterTypeDescription.FirstOrDefault(mt => mt.mtdLanguage.Trim() == language);
            if (description == null)
            {
                return string.Empty;
            }

            return description.mtdImage;
        }
    }
}
