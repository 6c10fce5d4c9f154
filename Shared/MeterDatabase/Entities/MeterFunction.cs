/*
 * Meter function row: mfParentId and mfParent reference another MeterFunction, InversemfParent is
 * a collection of MeterFunction, and mfiId optionally points to a MeterFunctionImage.
 * ActiveMeterFunctionDescription caches the MeterFunctionDescription for the active language.
 * Translation reads that row and falls back to mfDescription, and GetDescription does the same
 * lookup for an explicit language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterFunction : IEntity
    {
        private MeterFunctionDescription _activeMeterFunctionDescription;

        public MeterFunction()
        {
            // All three collections start empty, so lookups and iteration work before related rows
            // are loaded.
            this.InversemfParent = new HashSet<MeterFunction>();
            this.MeterFunctionDescription = new HashSet<MeterFunctionDescription>();
            this.MeterObject = new HashSet<MeterObject>();
        }

        public long mfId { get; set; }
        public long? mfParentId { get; set; }
        public long? mfiId { get; set; }
        public string mfDescription { get; set; }

        public MeterFunction mfParent { get; set; }
        public MeterFunctionImage mfi { get; set; }
        public ICollection<MeterFunction> InversemfParent { get; set; }
        public ICollection<MeterFunctionDescription> MeterFunctionDescription { get; set; }
        public ICollection<MeterObject> MeterObject { get; set; }
        
        [NotMapped]
        public MeterFunctionDescription ActiveMeterFunctionDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();
                // Searches again when nothing is cached or the cached row's trimmed language
                // differs from the active language. No match leaves null, so the search runs again
                // on each read.
                if (this._activeMeterFunctionDescription == null || this._activeMeterFunctionDescription.mfdLanguage.Trim() != lang)
                {
                    this._activeMeterFunctionDescription = this.MeterFunctionDescription.FirstOrDefault(d => d.mfdLanguage.Trim() == lang);
                }
                return this._activeMeterFunctionDescription;
            }
            set { this._activeMeterFunctionDescription = value; }
        }

        /// <summary>
        /// Description always returns the untranslated mfDescription, unlike Translation.
        /// </summary>
        [NotMapped]
        public string Description
        {
            get { return this.mfDescription; }
        }

        [NotMapped]
        public string Translation
        {
            get { return this.ActiveMeterFunctionDescription?.mfdDescription ?? this.mfDescription; }
            // The setter changes only the active translation row; without one, the value is
            // dropped.
            set {if (this.ActiveMeterFunctionDescription != null) {this.ActiveMeterFunctionDescription.mfdDescription = value;}}
        }

        public string GetDescription(string language)
        {
            // mfdLanguage is trimmed but language is compared as passed. No matching row returns
            // mfDescription.
            MeterFunctionDescription description = this.MeterFunctionDescription.FirstOrDefault(mf => mf.mfdLanguage.Trim() == language);
            if (description == null)
            {
                return this.mfDescription;
            }

            return description.mfdDescription;
        }
    }
}
