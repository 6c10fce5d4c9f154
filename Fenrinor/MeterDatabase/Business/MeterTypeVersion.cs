/*
 * A MeterTypeVersion is one version of a MeterType, together with its selection state for one
 * MeterObject. IsSelected is derived rather than stored: it is true when
 * MeterObject_has_MeterTypeVersions holds a link whose version Id and object Id match this version
 * and the MeterObject set on it. Setting IsSelected adds or removes such a link, so MeterObject
 * should be assigned first. A version named "ALL", in any letter case, is coupled to its siblings
 * in MeterType.MeterTypeVersions. Selecting "ALL" selects every other version, and deselecting any
 * other version deselects "ALL".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterTypeVersion : SimpleDomainObject<int>
    {
        #region Private fields

        private MeterType meterType;

        private string version;

        private IList<MeterObject_has_MeterTypeVersion> meterObject_has_MeterTypeVersions;

        private MeterObject meterObject;

        #endregion

        public MeterTypeVersion() : this(null, string.Empty)
        {
        }

        public MeterTypeVersion(MeterType meterType, string version)
        {
            this.meterType = meterType;
            this.version = version;
        }
        
        public virtual string Version
        {
            get { return version; }

            set { version = value; }
        }

        public virtual MeterType MeterType
        {
            get { return meterType; }

            set
            {
                meterType = value;

                // The version is added to the type's list only when it is missing, so
                // AddMeterTypeVersion leaves a single entry.
                if(meterType != null && !meterType.MeterTypeVersions.Contains(this))
                    meterType.MeterTypeVersions.Add(this);
            }
        }

        public virtual MeterObject MeterObject
        {
            get { return meterObject; }

            set { meterObject = value; }
        }

        /// <summary>
        /// Reads DefaultDescription from the linked MeterType, so MeterType must be set first.
        /// </summary>
        public virtual string MeterTypeName
        {
            get { return meterType.DefaultDescription; }
        }

        public virtual IList<MeterObject_has_MeterTypeVersion> MeterObject_has_MeterTypeVersions
        {
            get
            {
                if (meterObject_has_MeterTypeVersions == null)
                    meterObject_has_MeterTypeVersions = new List<MeterObject_has_MeterTypeVersion>();
                
                return meterObject_has_MeterTypeVersions;
            }
            set { meterObject_has_MeterTypeVersions = value; }
        }
        
        public virtual bool IsSelected
        {
            get
            {
                // If comparing an entry throws, for example because an object is missing, the
                // exception is caught and that entry counts as no match.
                bool isSelected = false;
                foreach (var item in MeterObject_has_MeterTypeVersions)
                {
                    try
                    {
                        if (item.MeterTypeVersion.Id == Id && item.MeterObject.Id == meterObject.Id)
                        {
                            isSelected = true;
                            break;
                        }
                    }
                    catch
                    {
                    }
                }

                return isSelected;
            }
            set
            {
                // Example: versions "1", "2" and "ALL" are all selected. Setting "2" to false
                // first finds "ALL" selected and sets it to false, and that call only removes the
                // "ALL" link; then the link for "2" is removed. Setting "ALL" to true adds its own
                // link and then sets "1" and "2" to true one by one.
                bool isAll = Version.Equals("ALL", StringComparison.OrdinalIgnoreCase);

                // special treatment for "ALL" version option:
                //  deselect "ALL" version when any other version is deselected
                if(!isAll && !value)
                    foreach(var otherVersion in MeterType.MeterTypeVersions)
                        if(otherVersion.Version.Equals("ALL", StringComparison.OrdinalIgnoreCase)
                            && otherVersion.IsSelected)
                        {
                            // In this recursive call on "ALL", isAll is true and value is false,
                            // so both special blocks are skipped.
                            otherVersion.IsSelected = false;
                            break;
                        }

                UpdateIsSelectedState(value);

                // special treatment for "ALL" version option:
                //  select all other versions when "ALL" version is selected
                if(isAll && value)
                    foreach(var otherVersion in MeterType.MeterTypeVersions)
                        if(!otherVersion.Version.Equals("ALL", StringComparison.OrdinalIgnoreCase))
                            otherVersion.IsSelected = true;
            }
        }


        /// <summary>
        /// Selecting reuses a matching link and re-points its references at this version and its
        /// MeterObject. A new link is added only when none matches, so repeated selection leaves a
        /// single link.
        /// </summary>
        private void UpdateIsSelectedState(bool value)
        {
            if(value)
            {
                bool newValue = true;

                foreach(var item in MeterObject_has_MeterTypeVersions)
                {
                    try
                    {
                        if(item.MeterTypeVersion.Id == Id && item.MeterObject.Id == meterObject.Id)
                        {
                            item.MeterObject = meterObject;
                            item.MeterTypeVersion = this;
                            newValue = false;

                            break;
                        }
                    }
                    catch
                    { }
                }

                if(newValue)
                    MeterObject_has_MeterTypeVersions.Add(new MeterObject_has_MeterTypeVersion(meterObject, this));
            }
            else
            {
                foreach(var item in MeterObject_has_MeterTypeVersions)
                {
                    // The method returns right after Remove, ending the loop before the enumerator
                    // moves on, which a List would reject once it has changed. Only the first
                    // match is removed, and exceptions from the comparison here are not caught.
                    if(item.MeterTypeVersion.Id == Id && item.MeterObject.Id == meterObject.Id)
                    {
                        MeterObject_has_MeterTypeVersions.Remove(item);
                        return;
                    }
                }
            }
        }
    }
}
