/*
 * A MeterObjectUnusualFormat is a format string linked to a MeterType, a MeterObject, both or
 * neither. The two Id properties prefer the linked object's Id and fall back to a stored integer,
 * so the ids can be set without loading either object. Both reference setters add this object to
 * the linked object's MeterObjectUnusualFormats list when it is missing. The constructors only
 * store the references and do not add to any list.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectUnusualFormat : SimpleDomainObject<int>
    {
        #region Private fields

        private string unusualFormat;

        private MeterType meterType;

        private MeterObject meterObject;

        private int meterObjectId;

        private int meterTypeId;

        #endregion

        public MeterObjectUnusualFormat(string unusualFormat, MeterType meterType, MeterObject meterObject)
        {
            this.unusualFormat = unusualFormat;
            this.meterType = meterType;
            this.meterObject = meterObject;
        }

        public MeterObjectUnusualFormat(string unusualFormat, MeterType meterType)
            : this(unusualFormat, meterType, null)
        {
        }

        public MeterObjectUnusualFormat(string unusualFormat, MeterObject meterObject)
            : this(unusualFormat, null, meterObject)
        {
        }

        public MeterObjectUnusualFormat(string unusualFormat)
            : this(unusualFormat, null, null)
        {
        }

        public MeterObjectUnusualFormat() : this(string.Empty, null, null)
        {
        }

        public virtual int MeterObjectId
        {
            // For example, if a MeterObject with Id 12 is linked, this returns 12 even after
            // MeterObjectId was set to 5. With no object linked, it returns 5.
            get { return meterObject != null ? meterObject.Id : meterObjectId; }

            set { meterObjectId = value; }
        }

        public virtual int MeterTypeId
        {
            // This works the same way as MeterObjectId, but the stored id is only ever written by
            // this setter.
            get { return meterType != null? meterType.Id : meterTypeId; }
            set { meterTypeId = value; }
        }

        public virtual string UnusualFormat
        {
            get { return unusualFormat; }

            set { unusualFormat = value; }
        }

        public virtual MeterType MeterType
        {
            get { return meterType; }

            set
            {
                meterType = value;

                if ((meterType != null) && (!meterType.MeterObjectUnusualFormats.Contains(this)))
                    meterType.MeterObjectUnusualFormats.Add(this);
            }
        }

        public virtual MeterObject MeterObject
        {
            get { return meterObject; }

            set
            {
                meterObject = value;
                // The Id is copied here so that MeterObjectId still reports it after the reference
                // is later set to null. The MeterType setter makes no such copy.
                if (meterObject != null)
                    meterObjectId = meterObject.Id;

                if ((meterObject != null) && (!meterObject.MeterObjectUnusualFormats.Contains(this)))
                    meterObject.MeterObjectUnusualFormats.Add(this);
            }
        }
    }
}
