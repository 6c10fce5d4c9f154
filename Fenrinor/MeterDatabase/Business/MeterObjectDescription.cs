/*
 * A MeterObjectDescription holds a language-specific description and name for a MeterObject, with
 * a back-reference to its owner. The MeterObject setter adds this object to the owner's
 * MeterObjectDescriptions list when it is missing, so either side can create the link without
 * making a duplicate entry. The constructors store the owner without adding this object to the
 * owner's list.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectDescription : SimpleDomainObject<int>
    {
        #region Private fields

        private MeterObject meterObject;

        #endregion

        public MeterObjectDescription()
            : this(null, string.Empty, string.Empty, string.Empty)
        {
        }

        private string language = string.Empty;

        private string description = string.Empty;

        private string name = string.Empty;

        public MeterObjectDescription(MeterObject meterObject, string language, string description, string name)
        {
            this.meterObject = meterObject;
            this.language = language;
            this.description = description;
            this.name = name;
        }

        /// <summary>
        /// This overload leaves Name empty and sets no owner.
        /// </summary>
        public MeterObjectDescription(string language, string description)
            : this(null, language, description, string.Empty)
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

        public virtual string Name
        {
            get { return name; }

            set { name = value; }
        }

        public virtual MeterObject MeterObject
        {
            get { return meterObject; }

            set
            {
                meterObject = value;

                // Assigning null clears only this side of the link, and the owner's list keeps
                // this entry.
                if ((meterObject != null) && (!meterObject.MeterObjectDescriptions.Contains(this)))
                    meterObject.MeterObjectDescriptions.Add(this);
            }
        }
    }
}
