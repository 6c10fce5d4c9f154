/*
 * A MeterTypeGroup is a named group of meter types with a default address, per-language
 * descriptions and a translation string. Its equality and hash come from Description alone. So two
 * groups with the same Description, or both with a null one, are equal whatever their ids.
 * GetDefaultDescriptionTranslation picks a language-specific text from the description list. The
 * Add and Remove methods keep each description's back-reference in step with the list.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterTypeGroup : SimpleDomainObject<int>
    {
        #region Private fields
        
        private IList<MeterTypeGroupDescription> meterTypeGroupDescriptions;

        private IList<MeterType> meterTypes;

        private string defaultAddress;
        private string description;

        private MeterTypeGroupDescription meterTypeGroupDescription;

        #endregion

        /// <summary>
        /// Creates both lists up front and sets DefaultAddress to an empty string, but leaves
        /// Description null.
        /// </summary>
        public MeterTypeGroup()
        {
            this.defaultAddress = "";
            this.meterTypes = new List<MeterType>();
            this.meterTypeGroupDescriptions = new List<MeterTypeGroupDescription>();
        }

        #region Public fields

        public virtual string Description
        {
            get { return description; }

            set { description = value; }
        }

        public virtual string DefaultAddress
        {
            get { return defaultAddress; }

            set { defaultAddress = value; }
        }

        private string translation = string.Empty;

        public virtual string Translation
        {
            get { return this.translation; }

            set { this.translation = value; }
        }

        public virtual MeterTypeGroupDescription MeterTypeGroupDescription
        {
            get { return meterTypeGroupDescription; }

            set { meterTypeGroupDescription = value; }
        }

        /// <summary>
        /// This list only stores MeterType instances; nothing here sets their MeterTypeGroup.
        /// </summary>
        public virtual IList<MeterType> MeterTypes
        {
            get
            {
                if (meterTypes == null)
                    meterTypes = new List<MeterType>();

                return meterTypes;
            }
            set { meterTypes = value; }
        }
        public virtual IList<MeterTypeGroupDescription> MeterTypeGroupDescriptions
        {
            get
            {
                if (meterTypeGroupDescriptions == null)
                    meterTypeGroupDescriptions = new List<MeterTypeGroupDescription>();

                return meterTypeGroupDescriptions;
            }
            set { meterTypeGroupDescriptions = value; }
        }

        #endregion

        #region Methods

        public virtual void AddMeterTypeGroupDescription(MeterTypeGroupDescription description)
        {
            MeterTypeGroupDescriptions.Add(description);
            // The description's setter sees itself already in the list and does not add itself
            // again.
            description.MeterTypeGroup = this;
        }

        public virtual void RemoveMeterTypeGroupDescription(MeterTypeGroupDescription description)
        {
            MeterTypeGroupDescriptions.Remove(description);
            description.MeterTypeGroup = null;
        }

        /// <summary>
        /// Starts from Description and replaces it with every description whose Language equals
        /// language exactly, so the last match wins. With no match, the result is Description,
        /// which may still be null.
        /// </summary>
        public virtual string GetDefaultDescriptionTranslation(string language)
        {
            string desc = Description;

            foreach (var item in meterTypeGroupDescriptions)
            {
                if (item.Language == language)
                {
                    desc = item.Description.ToString();
                }
            }

            return desc;
        }

        public override int GetHashCode()
        {
            // A null Description, which is its state after construction, hashes to zero. Changing
            // Description after insertion into a hashed set or dictionary breaks lookups.
            return Description == null ? 0 : Description.GetHashCode();
        }

        /// <summary>
        /// Null and any object that is not a MeterTypeGroup compare unequal. Two groups are
        /// compared by Description using ordinal string equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is MeterTypeGroup))
                return false;
            return this.Description == (obj as MeterTypeGroup).Description;
        }
        #endregion
    }
}
