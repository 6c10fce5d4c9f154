/*
 * A MeterObjectCategory groups MeterObject instances and holds per-language
 * MeterObjectCategoryDescription entries, with DefaultDescription as the fallback text. The Add
 * and Remove methods keep both sides of each link in step: they change this category's list first
 * and then set or clear the child's back-reference. Adding, removing and looking up descriptions
 * all lock the description list, so they do not run against it at the same time; the MeterObjects
 * list is not locked.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectCategory : SimpleDomainObject<int>
    {
        #region Private fields

        /// <summary>
        /// Both lists start null and are created by their properties on first read.
        /// </summary>
        private IList<MeterObjectCategoryDescription> descriptions;

        private IList<MeterObject> meterObjects;

        #endregion

        public MeterObjectCategory()
            : this(string.Empty)
        {
        }

        public MeterObjectCategory(string defaultDescription)
        {
            DefaultDescription = defaultDescription;
        }

        /// <summary>
        /// This single description reference is separate from MeterObjectCategoryDescriptions, and
        /// nothing in this class reads or writes it.
        /// </summary>
        public virtual MeterObjectCategoryDescription MeterObjectCategoryDescription { get; set; }

        public virtual string DefaultDescription { get; set; }

        public virtual string Translation { get; set; } = string.Empty;

        public virtual IList<MeterObjectCategoryDescription> MeterObjectCategoryDescriptions
        {
            get { return descriptions ?? (descriptions = new List<MeterObjectCategoryDescription>()); }

            set { descriptions = value; }
        }

        public virtual IList<MeterObject> MeterObjects
        {
            get { return meterObjects ?? (meterObjects = new List<MeterObject>()); }

            set { meterObjects = value; }
        }

        public virtual void AddDescription(MeterObjectCategoryDescription description)
        {
            // The lock is taken on the list object itself, which is the same object GetDescription
            // and RemoveDescription lock.
            lock(MeterObjectCategoryDescriptions)
                MeterObjectCategoryDescriptions.Add(description);

            // The back-reference is set after the append, so the description's setter finds itself
            // already in the list and does not add a second entry.
            description.MeterObjectCategory = this;
        }

        public virtual void RemoveDescription(MeterObjectCategoryDescription description)
        {
            lock(MeterObjectCategoryDescriptions)
                MeterObjectCategoryDescriptions.Remove(description);

            description.MeterObjectCategory = null;
        }

        /// <summary>
        /// Takes the first description whose Language equals language exactly (case-sensitive), and
        /// falls back to DefaultDescription when none matches or the match is empty. For example,
        /// with entries ("de","A") and ("en",""), "de" gives "A" while "en" and "fr" both give
        /// DefaultDescription.
        /// </summary>
        public virtual string GetDescription(string language)
        {
            string description;
            lock(MeterObjectCategoryDescriptions)
                description = (from descr in MeterObjectCategoryDescriptions where descr.Language == language select descr.Description).FirstOrDefault();

            if(string.IsNullOrEmpty(description))
                description = DefaultDescription;

            return description;
        }
        
        public virtual void AddMeterObject(MeterObject meterObject)
        {
            MeterObjects.Add(meterObject);
            meterObject.MeterObjectCategory = this;
        }

        public virtual void RemoveMeterObject(MeterObject meterObject)
        {
            meterObjects.Remove(meterObject);
            meterObject.MeterObjectCategory = null;
        }
    }
}
