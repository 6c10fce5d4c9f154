/*
 * Links one MeterType to one MeterObject as an int-keyed domain object. Each property setter
 * stores the new end and then registers this link in that end's MeterType_has_MeterObjects
 * collection, so navigation works from either side. The other three constructors all delegate to
 * the two-argument one and pass null for any missing end.
 */
using System;
using System.Linq;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class MeterType_has_MeterObject : SimpleDomainObject<int>
    {
        // Attribute
        private MeterType meterType;
        private MeterObject meterObject;
        // Constructors
        public MeterType_has_MeterObject(MeterType meterType, MeterObject meterObject)
        {
            // The fields are written directly rather than through the setters, so a link built
            // here is not added to either end's collection.
            this.meterObject = meterObject;
            this.meterType = meterType;
        }

        public MeterType_has_MeterObject(MeterType meterType) : this(meterType, null) { }

        public MeterType_has_MeterObject(MeterObject meterObject) : this(null, meterObject) { }

        public MeterType_has_MeterObject() : this(null, null) { }

        // Properties
        public virtual MeterType MeterType
        {
            get
            {
                return this.meterType;
            }
            set
            {
                this.meterType = value;
                // The Contains check keeps a repeated assignment from adding a duplicate entry.
                // Assigning null only clears the reference.
                if ((this.meterType != null) && (!this.meterType.MeterType_has_MeterObjects.Contains(this)))
                {
                    this.meterType.MeterType_has_MeterObjects.Add(this);
                }
            }
        }
        public virtual MeterObject MeterObject
        {
            get
            {
                return this.meterObject;
            }
            set
            {
                this.meterObject = value;
                if ((this.meterObject != null) && (!this.meterObject.MeterType_has_MeterObjects.Contains(this))) { this.meterObject.MeterType_has_MeterObjects.Add(this); }
            }
        }

    }
}
