/*
 * A MeterType describes a meter type: its identifying codes, a regex, address and image strings, a
 * group, versions, per-language descriptions, unusual formats, and links to meter objects and
 * Uniprog meter objects. Each collection property creates an empty list when its field is null, so
 * these getters never return null. The Add and Remove methods change the list first and then set
 * or clear the child's MeterType back-reference. The setters of MeterTypeDescription,
 * MeterObjectUnusualFormat and MeterTypeVersion skip the add when the list already holds the
 * object. The two language lookups scan MeterTypeDescriptions, and the last match wins.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterType : SimpleDomainObject<int>
    {

        #region Private fields
        
        /// <summary>
        /// Backs DefaultDescription; it is set by the string constructor and is empty by default.
        /// </summary>
        private string defaulDescription = string.Empty;

        private string meterTypeRegEx = string.Empty;

        private string manufactererCode = string.Empty;

        private string meterTypeCode = string.Empty;

        private string meterObjectCode = string.Empty;

        private string expectedMeterObjectValue = string.Empty;

        private string uniprogDefaultAddress = string.Empty;

        private string translation = string.Empty;

        /// <summary>
        /// -1 is the value MeterTypeGroupId reports when neither a group nor an id has been set.
        /// </summary>
        private int meterTypeGroupId = -1;

        private string imagePath = string.Empty;

        /// <summary>
        /// Each list below starts null and is created by its property on first read.
        /// </summary>
        private IList<MeterTypeDescription> meterTypeDescriptions;

        private IList<MeterType_has_MeterObject> meterType_has_MeterObjects;

        private IList<MeterObjectUnusualFormat> meterObjectUnusualFormats;

        private IList<MeterTypeVersion> meterTypeVersions;

        private MeterTypeGroup meterTypeGroup;

        private MeterTypeDescription meterTypeDescription;

        private MeterTypeVersion meterTypeVersion;

        private IList<UniprogMeterObject> uniprogMeterObjects;

        #endregion

        public MeterType() : this(string.Empty)
        {
        }

        public MeterType(string description)
        {
            this.defaulDescription = description;
        }

        public virtual int MeterTypeGroupId
        {
            get
            {
                // The linked group's Id takes priority over the stored id. For example, a group
                // with Id 4 and a stored 9 gives 4; with no group it gives 9, or -1 if the id was
                // never set.
                return meterTypeGroup != null ? meterTypeGroup.Id : meterTypeGroupId;
            }
            set { meterTypeGroupId = value; }
        }

        public virtual MeterTypeGroup MeterTypeGroup
        {
            get { return this.meterTypeGroup; }

            // Only the reference is stored; the group's MeterTypes list is not updated here.
            set { this.meterTypeGroup = value; }
        }

        public virtual string UniprogDefaultAddress
        {
            get { return uniprogDefaultAddress; }

            set { uniprogDefaultAddress = value; }
        }

        public virtual string ExpectedMeterObjectValue
        {
            get { return expectedMeterObjectValue; }

            set { expectedMeterObjectValue = value; }
        }

        public virtual string MeterObjectCode
        {
            get { return meterObjectCode; }

            set { meterObjectCode = value; }
        }

        public virtual string MeterTypeCode
        {
            get { return meterTypeCode; }

            set { meterTypeCode = value; }
        }

        public virtual string ManufacturerCode
        {
            get { return manufactererCode; }

            set { manufactererCode = value; }
        }

        public virtual string MeterTypeRegEx
        {
            get { return meterTypeRegEx; }

            set { meterTypeRegEx = value; }
        }

        public virtual string Translation
        {
            get { return this.translation; }

            set { this.translation = value; }
        }

        /// <summary>
        /// This single reference is separate from MeterTypeDescriptions and is not synchronised
        /// with it.
        /// </summary>
        public virtual MeterTypeDescription MeterTypeDescription
        {
            get
            {
                return this.meterTypeDescription;
            }
            set
            {
                this.meterTypeDescription = value;
            }
        }

        /// <summary>
        /// This single version reference is independent of MeterTypeVersions.
        /// </summary>
        public virtual MeterTypeVersion MeterTypeVersion
        {
            get { return meterTypeVersion; }

            set { meterTypeVersion = value; }
        }

        /// <summary>
        /// This is the type-level path. GetImagePath reads the per-language Image values instead
        /// and does not fall back to this value.
        /// </summary>
        public virtual string ImagePath
        {
            get { return imagePath; }

            set { imagePath = value; }
        }

        public virtual string DefaultDescription
        {
            get { return defaulDescription; }

            set { defaulDescription = value; }
        }

        public virtual IList<MeterTypeDescription> MeterTypeDescriptions
        {
            get
            {
                if (meterTypeDescriptions == null)
                    meterTypeDescriptions = new List<MeterTypeDescription>();

                return meterTypeDescriptions;
            }

            set { meterTypeDescriptions = value; }
        }

        public virtual IList<MeterType_has_MeterObject> MeterType_has_MeterObjects
        {
            get
            {
                if (meterType_has_MeterObjects == null)
                    meterType_has_MeterObjects = new List<MeterType_has_MeterObject>();

                return meterType_has_MeterObjects;
            }

            set { meterType_has_MeterObjects = value; }
        }

        public virtual IList<MeterObjectUnusualFormat> MeterObjectUnusualFormats
        {
            get
            {
                if (meterObjectUnusualFormats == null)
                    meterObjectUnusualFormats = new List<MeterObjectUnusualFormat>();

                return meterObjectUnusualFormats;
            }

            set { meterObjectUnusualFormats = value; }
        }

        public virtual IList<MeterTypeVersion> MeterTypeVersions
        {
            get
            {
                if (meterTypeVersions == null)
                    meterTypeVersions = new List<MeterTypeVersion>();

                return meterTypeVersions;
            }

            set { meterTypeVersions = value; }
        }
        
        /// <summary>
        /// After this append, the description's setter finds itself already in the list, so it is
        /// not added twice.
        /// </summary>
        public virtual void AddMeterTypeDescription(MeterTypeDescription description)
        {
            MeterTypeDescriptions.Add(description);
            description.MeterType = this;
        }

        public virtual void RemoveMeterTypeDescription(MeterTypeDescription description)
        {
            MeterTypeDescriptions.Remove(description);
            description.MeterType = null;
        }

        /// <summary>
        /// Appends the link without a duplicate check and then sets its MeterType.
        /// </summary>
        public virtual void AddMeterType_has_MeterObject(MeterType_has_MeterObject meterType_has_MeterObject)
        {
            MeterType_has_MeterObjects.Add(meterType_has_MeterObject);
            meterType_has_MeterObject.MeterType = this;
        }

        public virtual void RemoveMeterType_has_MeterObject(MeterType_has_MeterObject meterType_has_MeterObject)
        {
            MeterType_has_MeterObjects.Remove(meterType_has_MeterObject);
            meterType_has_MeterObject.MeterType = null;
        }

        public virtual void AddMeterObjectUnusualFormat(MeterObjectUnusualFormat meterObjectUnusualFormat)
        {
            MeterObjectUnusualFormats.Add(meterObjectUnusualFormat);
            meterObjectUnusualFormat.MeterType = this;
        }

        /// <summary>
        /// Once the back-reference is cleared, the format's MeterTypeId falls back to its stored
        /// integer id.
        /// </summary>
        public virtual void RemoveMeterObjectUnusualFormat(MeterObjectUnusualFormat meterObjectUnusualFormat)
        {
            MeterObjectUnusualFormats.Remove(meterObjectUnusualFormat);
            meterObjectUnusualFormat.MeterType = null;
        }

        public virtual void AddMeterTypeVersion(MeterTypeVersion meterTypeVersion)
        {
            MeterTypeVersions.Add(meterTypeVersion);
            meterTypeVersion.MeterType = this;
        }

        public virtual void RemoveMeterTypeVersion(MeterTypeVersion meterTypeVersion)
        {
            MeterTypeVersions.Remove(meterTypeVersion);
            meterTypeVersion.MeterType = null;
        }

        /// <summary>
        /// Starts from DefaultDescription and overwrites it with each description whose Language
        /// equals language exactly, so the last match wins. For example, entries ("en","A") then
        /// ("en","B") give "B", and no "en" entry gives DefaultDescription. A matching entry with
        /// empty text still replaces the default.
        /// </summary>
        public virtual string GetDefaultDescriptionTranslation(string language)
        {
            string desc = DefaultDescription;

            foreach (var item in MeterTypeDescriptions)
            {
                if (item.Language == language)
                {
                    desc = item.Description.ToString();
                }
            }

            return desc;
        }

        /// <summary>
        /// Returns the Image of the last description whose Language is exactly equal to language,
        /// or an empty string when none matches. ImagePath is not used as a fallback.
        /// </summary>
        public virtual string GetImagePath(string language)
        {
            string path = string.Empty;

            foreach (var item in MeterTypeDescriptions)
            {
                if(item.Language == language)
                {
                    path = item.Image;
                }
            }

            return path;
        }
        
        /// <summary>
        /// This class has no Add or Remove helpers for this list, so callers change it directly and
        /// no back-reference is set.
        /// </summary>
        public virtual IList<UniprogMeterObject> UniprogMeterObjects
        {
            get
            {
                if (uniprogMeterObjects == null)
                    uniprogMeterObjects = new List<UniprogMeterObject>();

                return uniprogMeterObjects;
            }

            set { uniprogMeterObjects = value; }
        }
    }
}
