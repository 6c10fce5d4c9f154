/*
 * Meter object row holding a code, type, unit, factor, formats and names. It has optional links to
 * a MeterFunction, a MeterObjectCategory and a TypeEnumeration, plus collections of actions,
 * translations, intervals, unusual formats and meter type associations. The NotMapped Include,
 * UniprogMeterType and ActiveMeterTypeVersion properties carry in-memory state that callers set.
 * ActiveMeterObjectDescription caches the MeterObjectDescription for the active language. GetName
 * and GetDescription look up any language and fall back to moName and moDescription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterObject : IEntity
    {
        private MeterObjectDescription _activeMeterObjectDescription;

        /// <summary>
        /// Include defaults to true on every new instance and is not stored in the database.
        /// </summary>
        [NotMapped]
        public bool Include { get; set; } = true;

        /// <summary>
        /// Every navigation collection starts as an empty HashSet, so FirstOrDefault and iteration
        /// work before related rows are loaded.
        /// </summary>
        public MeterObject()
        {
            this.MeterAction = new HashSet<MeterAction>();
            this.MeterObjectDescription = new HashSet<MeterObjectDescription>();
			this.MeterObjectInterval = new HashSet<MeterObjectInterval>();
			this.MeterObjectUnusualFormat = new HashSet<MeterObjectUnusualFormat>();
            this.MeterObject_has_MeterTypeVersion = new HashSet<MeterObject_has_MeterTypeVersion>();
            this.MeterType_has_MeterObject = new HashSet<MeterType_has_MeterObject>();
            this.UniprogMeterObject = new HashSet<UniprogMeterObject>();
		}

        public long moId { get; set; }
        public long? mocId { get; set; }
        public long? mfId { get; set; }
        public long? teId { get; set; }
        public string moCode { get; set; }
        public string moType { get; set; }
        public string moUnit { get; set; }
        public double moFactor { get; set; }
        public string moFormat { get; set; }
        public string moName { get; set; }
        public string moDescription { get; set; }
        public string moSecUnit { get; set; }
        public string moSecFormat { get; set; }
        public string moFormulaPrimToSec { get; set; }
        public string moFormulaSecToPrim { get; set; }

        public MeterFunction mf { get; set; }
        public MeterObjectCategory moc { get; set; }
        public TypeEnumeration te { get; set; }

        public ICollection<MeterAction> MeterAction { get; set; }
        public ICollection<MeterObjectDescription> MeterObjectDescription { get; set; }
		public ICollection<MeterObjectInterval> MeterObjectInterval { get; set; }
		public ICollection<MeterObjectUnusualFormat> MeterObjectUnusualFormat { get; set; }
        public ICollection<MeterObject_has_MeterTypeVersion> MeterObject_has_MeterTypeVersion { get; set; }
        public ICollection<MeterType_has_MeterObject> MeterType_has_MeterObject { get; set; }
        public ICollection<UniprogMeterObject> UniprogMeterObject { get; set; }

        /// <summary>
        /// UniprogMeterType and ActiveMeterTypeVersion are never filled from the database; they
        /// stay null until code assigns them.
        /// </summary>
        [NotMapped]
        public MeterType UniprogMeterType { get; set; }

        [NotMapped]
        public MeterTypeVersion ActiveMeterTypeVersion {get; set;}

        [NotMapped]
        public MeterObjectDescription ActiveMeterObjectDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();
                // The cached row is kept only while its trimmed modLanguage equals the active
                // language. For example, a cached "en" row is replaced after the active language
                // becomes "de", and if no "de" row exists the field becomes null and the search
                // repeats on each read.
                if (this._activeMeterObjectDescription == null || this._activeMeterObjectDescription.modLanguage.Trim() != lang)
                {
                    this._activeMeterObjectDescription = this.MeterObjectDescription.FirstOrDefault(d => d.modLanguage.Trim() == lang);
                }
                return this._activeMeterObjectDescription;
            }
            set { this._activeMeterObjectDescription = value; }
        }

        [NotMapped]
        public string MeterObjectNameTranslation
        {
            get { return this.ActiveMeterObjectDescription?.modName ?? this.moName; }
            // Assigning updates only the cached translation row. With no row for the active
            // language the value is discarded and moName stays unchanged.
            set { if (this.ActiveMeterObjectDescription != null) { this.ActiveMeterObjectDescription.modName = value; } }
        }

        [NotMapped]
        public string MeterObjectDescriptionTranslation
        {
            get { return this.ActiveMeterObjectDescription?.modDescription ?? this.moDescription; }
            set { if (this.ActiveMeterObjectDescription != null) { this.ActiveMeterObjectDescription.modDescription = value; } }
        }

        public string GetName(string language)
        {
            // Only modLanguage is trimmed, so language must be passed without padding. No match
            // returns moName.
            MeterObjectDescription description = this.MeterObjectDescription.FirstOrDefault(x => x.modLanguage.Trim() == language);
            if (description == null)
            {
                return this.moName;
            }

            return description.modName;
        }

        public string GetDescription(string language)
        {
            // Same lookup as GetName, but it returns modDescription or falls back to
            // moDescription. A matching row with a null modDescription still returns null.
            MeterObjectDescription description = this.MeterObjectDescription.FirstOrDefault(x => x.modLanguage.Trim() == language);
            if (description == null)
            {
                return this.moDescription;
            }

            return description.modDescription;
        }

    }
}
