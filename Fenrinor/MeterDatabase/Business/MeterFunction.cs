/*
 * Models a meter function entity with a parent id, a fallback description, a translation string,
 * an optional image and lazily created lists of language-specific descriptions and meter objects.
 * GetDescription picks a language-specific text and falls back to the default text. The Add and
 * Remove helpers change one of the lists and also set or clear the child's MeterFunction
 * back-reference. The image setter likewise registers this function in the image's MeterFunctions
 * list.
 */
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    using System;
    using System.Collections.Generic;

    public class MeterFunction : SimpleDomainObject<int>
    {
        #region Private Fields ************************************************

        private int parentId;

        private string defaultDescription;

        private IList<MeterFunctionDescription> descriptions;
        private IList<MeterObject> meterObjects;
        private MeterFunctionImage meterFunctionImage;
        private MeterFunctionDescription meterFunctionDescription;

        public virtual string Translation
        {
            get
            {
                return translation;
            }

            set
            {
                translation = value;
            }
        }


        public virtual MeterFunctionDescription MeterFunctionDescription
        {
            get
            {
                return meterFunctionDescription;
            }
            set
            {
                meterFunctionDescription = value;
            }
        }

        #endregion Private Fields

        #region Constructors **************************************************
        /// <summary>
        /// Both shorter constructors chain to the two-argument one, so an omitted description
        /// becomes the empty string and an omitted parentId becomes 0.
        /// </summary>
        public MeterFunction() : this(string.Empty, default(int)) { }

        public MeterFunction(string defaultDescription) : this(defaultDescription, default(int)) { }

        /// <summary>
        /// The initializer runs before any constructor body, so Translation starts as the empty
        /// string, not null.
        /// </summary>
        private string translation = string.Empty;
        public MeterFunction(string defaultDescription, int parentId)
        {
            this.defaultDescription = defaultDescription;
            this.parentId = parentId;
        }

        #endregion Constructors

        #region Properties ****************************************************

        public virtual int ParentId
        {
            get
            {
                return parentId;
            }

            set
            {
                parentId = value;
            }
        }

        public virtual string DefaultDescription
        {
            get
            {
                return defaultDescription;
            }

            set
            {
                defaultDescription = value;
            }
        }

        /// <summary>
        /// The lookup compares Language with ordinal, case-sensitive string equality; with entries
        /// for "de" and "en", asking for "fr" returns DefaultDescription, which may itself be
        /// empty.
        /// </summary>
        public virtual string GetDescription(string language)
        {
            string description = null;
            // Going through the property rather than the field means a null list is replaced by an
            // empty one, so no null check is needed here.
            foreach(MeterFunctionDescription desc in MeterFunctionDescriptions)
            {
                if(desc.Language == language)
                {
                    description = desc.Description;
                    // Only the first match counts: if it has a null or empty Description, the
                    // default is returned even when a later entry for the same language has text.
                    break;
                }
            }

            if(string.IsNullOrEmpty(description))
            {
                description = DefaultDescription;
            }

            return description;
        }

        public virtual MeterFunctionImage MeterFunctionImage
        {
            get
            {
                return meterFunctionImage;
            }
            set
            {
                meterFunctionImage = value;
                if(meterFunctionImage != null)
                {
                    // The Contains check keeps repeated assignments of the same image from adding
                    // this function to its list more than once.
                    if(!meterFunctionImage.MeterFunctions.Contains(this))
                    {
                        meterFunctionImage.MeterFunctions.Add(this);
                    }
                }
            }
        }

        public virtual IList<MeterFunctionDescription> MeterFunctionDescriptions
        {
            get
            {
                if(descriptions == null)
                {
                    descriptions = new List<MeterFunctionDescription>();
                }
                return descriptions;
            }
            set
            {
                descriptions = value;
            }
        }
        /// <summary>
        /// No duplicate check is made, so adding the same description twice lists it twice; the
        /// back-reference is set after the add.
        /// </summary>
        public virtual void AddDescription(MeterFunctionDescription description)
        {
            MeterFunctionDescriptions.Add(description);

            description.MeterFunction = this;
        }
    
        public virtual void RemoveDescription(MeterFunctionDescription description)
        {
            // If the description is not in the list, Remove does nothing, but its back-reference
            // is still cleared on the next line.
            MeterFunctionDescriptions.Remove(description);

            description.MeterFunction = null;
        }

        public virtual IList<MeterObject> MeterObjects
        {
            get
            {
                if(meterObjects == null)
                {
                    meterObjects = new List<MeterObject>();
                }
                return meterObjects;
            }
            set
            {
                meterObjects = value;
            }
        }

        /// <summary>
        /// This overload handles MeterObject despite its name: it appends to MeterObjects and
        /// points the object's MeterFunction at this instance.
        /// </summary>
        public virtual void AddDescription(MeterObject meterObject)
        {
            MeterObjects.Add(meterObject);

            meterObject.MeterFunction = this;
        }

        /// <summary>
        /// Clears the object's MeterFunction even when it was not in MeterObjects.
        /// </summary>
        public virtual void RemoveDescription(MeterObject meterObject)
        {
            MeterObjects.Remove(meterObject);

            meterObject.MeterFunction = null;
        }

        #endregion Properties
    }
}
