/*
 * A MeterObjectCategoryDescription holds one language-specific description text for a
 * MeterObjectCategory and links back to that category. Assigning MeterObjectCategory also adds
 * this object to the category's description list if it is not already there, so the link can be
 * made from either side without duplicates. The constructors set the field directly and do not add
 * the object to the category's list.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectCategoryDescription : SimpleDomainObject<int>
    {
        #region Private fields

        private MeterObjectCategory meterObjectCategory;

        #endregion

        public MeterObjectCategoryDescription()
            : this(null, string.Empty, string.Empty)
        {
        }

        public MeterObjectCategoryDescription(int id)
            : this(null, string.Empty, string.Empty)
        {
        }

        private string language = string.Empty;

        private string description = string.Empty;

        /// <summary>
        /// The category is stored as given, and this object is not added to its description list.
        /// </summary>
        public MeterObjectCategoryDescription(MeterObjectCategory meterObjectCategory, string language, string description)
        {
            this.meterObjectCategory = meterObjectCategory;
            this.language = language;
            this.description = description;
        }

        public MeterObjectCategoryDescription(string language, string description)
            : this(null, language, description)
        {
        }

        public virtual string Language
        {
            get { return language; }

            set { language = value; }
        }

        public virtual string Description
        {
            get { return description; }

            set { description = value; }
        }
        
        public virtual MeterObjectCategory MeterObjectCategory
        {
            get { return meterObjectCategory; }

            set
            {
                meterObjectCategory = value;

                // A null value only clears this reference; taking the object out of the old
                // category's list is left to RemoveDescription.
                if ((meterObjectCategory != null) && (!meterObjectCategory.MeterObjectCategoryDescriptions.Contains(this)))
                    meterObjectCategory.MeterObjectCategoryDescriptions.Add(this);
            }
        }
    }
}
