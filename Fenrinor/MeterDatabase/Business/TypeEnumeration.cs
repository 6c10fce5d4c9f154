/*
 * Models a named enumeration that owns a list of TypeEnumerationValue items and is referenced by
 * MeterObject items, keeping both sides of each link in step. Both collections are created lazily.
 * The Add and Remove methods first change the list and then set or clear the item's
 * TypeEnumeration back-reference.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class TypeEnumeration: SimpleDomainObject<int>
    {
        private string name;
        private IList<TypeEnumerationValue> typeEnumerationValues;
        private IList<MeterObject> meterObjects;

        public virtual string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// The getter replaces a null list with an empty List, so callers never receive null, even
        /// after the setter was given null.
        /// </summary>
        public virtual IList<TypeEnumerationValue> TypeEnumerationValues
        {
            get
            {
                if (typeEnumerationValues == null)
                    typeEnumerationValues = new List<TypeEnumerationValue>();
                return typeEnumerationValues;
            }

            set { typeEnumerationValues = value; }
        }

        public virtual IList<MeterObject> MeterObjects
        {
            get
            {
                if (meterObjects == null)
                    meterObjects = new List<MeterObject>();
                return meterObjects;
            }

            set { meterObjects = value; }
        }

        public TypeEnumeration(string name)
        {
            this.name = name;
        }

        public TypeEnumeration()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Appends without a duplicate check, so adding the same value twice lists it twice; the
        /// back-reference is set after the list changes.
        /// </summary>
        public virtual void AddTypeEnumerationValue(TypeEnumerationValue typeEnumerationValue)
        {
            TypeEnumerationValues.Add(typeEnumerationValue);
            typeEnumerationValue.TypeEnumeration = this;
        }

        /// <summary>
        /// The back-reference is cleared even when the value was not in the list.
        /// </summary>
        public virtual void RemoveTypeEnumerationValue(TypeEnumerationValue typeEnumerationValue)
        {
            TypeEnumerationValues.Remove(typeEnumerationValue);
            typeEnumerationValue.TypeEnumeration = null;
        }

        public virtual void AddMeterObject(MeterObject meterObject)
        {
            MeterObjects.Add(meterObject);
            meterObject.TypeEnumeration = this;
        }

        public virtual void RemoveMeterObject(MeterObject meterObject)
        {
            MeterObjects.Remove(meterObject);
            meterObject.TypeEnumeration = null;
        }
    }
}
