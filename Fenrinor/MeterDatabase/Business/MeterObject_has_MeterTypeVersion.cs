/*
 * Joins one MeterObject to one MeterTypeVersion as an int-keyed domain object. Setting either end
 * through its property also adds this link to that end's MeterObject_has_MeterTypeVersions
 * collection, so both sides see the pairing.
 */
using System;
using System.Linq;

using Fenrinor.MeterDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObject_has_MeterTypeVersion : Fenrinor.GenericDatabase.Business.SimpleDomainObject<int>
    {
        private MeterObject meterObject;

        private MeterTypeVersion meterTypeVersion;

        /// <summary>
        /// Fields are assigned directly, bypassing the property setters, so a link built here is
        /// not added to either side's collection.
        /// </summary>
        public MeterObject_has_MeterTypeVersion(MeterObject meterObject, MeterTypeVersion meterTypeVersion)
        {
            this.meterObject = meterObject;
            this.meterTypeVersion = meterTypeVersion;
        }

        public MeterObject_has_MeterTypeVersion(MeterTypeVersion meterTypeVersion): this(null, meterTypeVersion)
        {
        }

        public MeterObject_has_MeterTypeVersion(MeterObject meterObject): this(meterObject, null)
        {
        }

        public MeterObject_has_MeterTypeVersion(): this(null, null)
        {
        }

        public virtual MeterTypeVersion MeterTypeVersion
        {
            get { return this.meterTypeVersion; }
            set
            {
                this.meterTypeVersion = value;
                // The Contains check stops a duplicate entry when the same object is assigned
                // again; a null value just clears the reference.
                if (this.meterTypeVersion != null && false == this.meterTypeVersion.MeterObject_has_MeterTypeVersions.Contains(this))
                {
                    this.meterTypeVersion.MeterObject_has_MeterTypeVersions.Add(this);
                }
            }
        }

        public virtual MeterObject MeterObject
        {
            get { return this.meterObject; }
            set
            {
                this.meterObject = value;
                // Same registration rule as the MeterTypeVersion setter, applied to the meter
                // object's side.
                if (this.meterObject != null && false == this.meterObject.MeterObject_has_MeterTypeVersions.Contains(this))
                {
                    this.meterObject.MeterObject_has_MeterTypeVersions.Add(this);
                }
            }
        }
    }
}
