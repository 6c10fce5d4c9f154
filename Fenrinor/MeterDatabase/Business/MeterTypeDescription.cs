/*
 * A MeterTypeDescription holds a per-language description and image for a MeterType;
 * MeterType.GetDefaultDescriptionTranslation and GetImagePath read it. Assigning MeterType adds
 * this object to that type's MeterTypeDescriptions list when it is absent, so the link can be made
 * from either side without duplicates. The constructors only store the reference.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterTypeDescription : SimpleDomainObject<int>
    {
        #region Private fields

        private MeterType meterType;

        #endregion

        public MeterTypeDescription()
            : this(null, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The argument order is description, image, language. The two-string overload takes
        /// description then language and uses an empty image.
        /// </summary>
        public MeterTypeDescription(string description, string image, string language)
            : this(null, description, image, language)
        {
        }

        public MeterTypeDescription(string description, string language)
            : this(null, description, string.Empty, language)
        {
        }

        private string description = string.Empty;

        private string image = string.Empty;

        private string language = string.Empty;

        public MeterTypeDescription(MeterType metertype, string description, string image, string language)
        {
            this.meterType = metertype;
            this.description = description;
            this.image = image;
            this.language = language;
        }

        public virtual string Language
        {
            get { return language; }

            set { language = value; }
        }

        public virtual string Image
        {
            get { return image; }

            set { image = value; }
        }

        public virtual string Description
        {
            get { return description; }

            set { description = value; }
        }
        
        public virtual MeterType MeterType
        {
            get { return meterType; }

            set
            {
                meterType = value;

                // Assigning null only clears this side; RemoveMeterTypeDescription is what takes
                // the object out of the list.
                if ((meterType != null) && (!meterType.MeterTypeDescriptions.Contains(this)))
                    meterType.MeterTypeDescriptions.Add(this);
            }
        }
    }
}
