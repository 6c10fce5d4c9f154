/*
 * A MeterTypeGroupDescription holds description text in one language for a MeterTypeGroup, and
 * MeterTypeGroup.GetDefaultDescriptionTranslation uses it. Setting MeterTypeGroup adds this object
 * to the group's MeterTypeGroupDescriptions when it is missing, so linking from either side leaves
 * one entry. A null value only clears the reference.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterTypeGroupDescription : SimpleDomainObject<int>
    {
        #region Private fields

        private string language;
        private string description;

        private MeterTypeGroup meterTypeGroup;

        #endregion

        /// <summary>
        /// The arguments are language, then description, then the group. The group is stored
        /// without adding this object to its list.
        /// </summary>
        public MeterTypeGroupDescription(string language, string description, MeterTypeGroup MeterTypeGroup)
        {
            this.language = language;
            this.description = description;
            this.meterTypeGroup = MeterTypeGroup;
        }

        public MeterTypeGroupDescription(string language, string description)
            : this(language, description, null)
        {
        }

        public MeterTypeGroupDescription() : this(string.Empty, string.Empty, null)
        {
        }

        #region Public fields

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

        public virtual MeterTypeGroup MeterTypeGroup
        {
            get { return meterTypeGroup; }

            set
            {
                meterTypeGroup = value;

                if ((meterTypeGroup != null) && (!meterTypeGroup.MeterTypeGroupDescriptions.Contains(this)))
                    meterTypeGroup.MeterTypeGroupDescriptions.Add(this);
            }
        }

        #endregion
    }
}
