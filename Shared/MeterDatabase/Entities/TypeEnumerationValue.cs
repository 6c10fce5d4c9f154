/*
 * One named value of a TypeEnumeration, with translations for each language. The active language
 * from SQLiteUnitOfWork selects and caches a matching description. Translation reads or writes
 * through that description, falling back to tevName.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class TypeEnumerationValue : IEntity
    {
        /// <summary>
        /// Holds the description matched for the last active language; it stays null while none
        /// matches.
        /// </summary>
        private TypeEnumerationValueDescription _activeTypeEnumerationValueDescription;

        public TypeEnumerationValue()
        {
            // An empty set rather than null lets the FirstOrDefault lookups run on a value that
            // has no loaded translations.
            this.TypeEnumerationValueDescription = new HashSet<TypeEnumerationValueDescription>();
        }

        public long tevId { get; set; }
        public long teId { get; set; }
        public string tevName { get; set; }
        public TypeEnumeration te { get; set; }

        public ICollection<TypeEnumerationValueDescription> TypeEnumerationValueDescription { get; set; }

           
       
        [NotMapped]
        public TypeEnumerationValueDescription ActiveTypeEnumerationValueDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();

                // The stored language is trimmed but lang is not, so an active language that
                // carries padding never matches a stored one. The search then runs again on every
                // read and returns null.
                if (_activeTypeEnumerationValueDescription == null || _activeTypeEnumerationValueDescription.tevdLanguage.Trim() != lang)
                {
                    _activeTypeEnumerationValueDescription = this.TypeEnumerationValueDescription.FirstOrDefault(d => d.tevdLanguage.Trim() == lang);

                    
                }

                return _activeTypeEnumerationValueDescription;
            }
            // An assigned description is used until a read finds that its language differs from
            // the active one.
            set
            {
                _activeTypeEnumerationValueDescription = value;
            }

        }

        [NotMapped]
        public string Translation
        {
            get
            {
                // Falls back to the untranslated tevName when no description exists for the active
                // language.
                return ActiveTypeEnumerationValueDescription?.tevdName ?? tevName;
            }
            set
            {
                // Without an active description the assignment is silently ignored.
                if (ActiveTypeEnumerationValueDescription != null)
                {
                    ActiveTypeEnumerationValueDescription.tevdName = value;
                }
            }
        }
    }
}
