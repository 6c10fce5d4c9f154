/*
 * Models one named value of a TypeEnumeration along with its per-language descriptions. Setting
 * TypeEnumeration adds the value to that enumeration's TypeEnumerationValues list. AddDescription
 * and RemoveDescription change the descriptions list and the description's back-reference
 * together. GetDescription resolves a language to a description name and falls back to Name, while
 * GetDescriptionsForAllLanguages gathers every language and name pair into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class TypeEnumerationValue : SimpleDomainObject<int>
    {
        // attributes
        private string name;
        private TypeEnumeration typeEnumeration;
        private IList<TypeEnumerationValueDescription> descriptions;
        private string translation;

        /// <summary>
        /// This single description, like Translation, is stored apart from the descriptions list,
        /// and neither lookup method reads it.
        /// </summary>
        private TypeEnumerationValueDescription typeEnumerationValueDescription;
        public virtual string Translation
        {
            get { return translation; }
            set { translation = value; }
        }

        public virtual TypeEnumerationValueDescription TypeEnumerationValueDescription
        {
            get { return typeEnumerationValueDescription; }
            set { typeEnumerationValueDescription = value;}
        } 

        // constructors
        public TypeEnumerationValue(string name, TypeEnumeration typeEnumeration)
        {
            this.name = name;
            // The field is assigned directly, so unlike the property setter this does not add the
            // value to the enumeration's TypeEnumerationValues.
            this.typeEnumeration = typeEnumeration;
        }
        public TypeEnumerationValue():this(string.Empty, null) { }
        public TypeEnumerationValue(string name) : this(name, null){}
        public TypeEnumerationValue(TypeEnumeration typeEnumeration) : this(string.Empty, typeEnumeration){}
        // Properties
        public virtual string Name {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }
        public virtual TypeEnumeration TypeEnumeration {
            get
            {
                return typeEnumeration;
            }
            set
            {
                this.typeEnumeration = value;
                // The Contains check stops a second entry when the same enumeration is assigned
                // again. Assigning null only clears the reference.
                if ((typeEnumeration != null) && (!typeEnumeration.TypeEnumerationValues.Contains(this)))
                {
                    typeEnumeration.TypeEnumerationValues.Add(this);
                }
            }
        }
        public virtual IList<TypeEnumerationValueDescription> TypeEnumerationValueDescriptions
        {
            get
            {
                // The list is created on first read, so callers and AddDescription never get null,
                // even after the setter has been given null.
                if (this.descriptions == null)
                {
                    descriptions = new List<TypeEnumerationValueDescription>();
                }
                return descriptions;
            }
            set
            {
                this.descriptions = value;
            }
        }
        /// <summary>
        /// Add <c>TypeEnumerationValueDescription</c> object.
        /// </summary>
        /// <param name="description"><c>TypeEnumerationValueDescription</c> object</param>
        public virtual void AddDescription(TypeEnumerationValueDescription description)
        {
            TypeEnumerationValueDescriptions.Add(description);
            // The back-reference is set after the list add. A null description is first added to
            // the list and then throws on this line.
            description.TypeEnumerationValue = this;
        }
        /// <summary>
        /// Remove <c>TypeEnumerationValueDescription</c> object.
        /// </summary>
        /// <param name="description"><c>TypeEnumerationValueDescription</c> object</param>
        public virtual void RemoveDescription(TypeEnumerationValueDescription description)
        {
            TypeEnumerationValueDescriptions.Remove(description);
            // The back-reference is cleared even when the description was not in the list.
            description.TypeEnumerationValue = null;
        }
        /// <summary>
        /// Get description of a <c>TypeEnumerationValue</c> object.
        /// </summary>
        /// <param name="language">language which was stored in a <c>TypeEnumerationValueDescription</c> object.</param>
        public virtual string GetDescription(string language)
        {
            string description = Name;
            // Both sides are trimmed before comparing, so " en" matches "en ". A null language
            // throws here.
            string lang = language.Trim();
            foreach (TypeEnumerationValueDescription des in TypeEnumerationValueDescriptions)
            {
                // The loop never breaks, so the last match wins. With ("en","Meter") then
                // ("en","Gauge"), asking for "en" returns "Gauge". With no match, Name is
                // returned.
                if(des.Language.Trim() == lang)
                {
                    description = des.Name;
                }
            }
            return description;
        }
        /// <summary>
        /// Get a dictionary object which store list of description in differenr language.
        /// </summary>
        public virtual Dictionary<string, string> GetDescriptionsForAllLanguages()
        {
            Dictionary<string, string> list = new Dictionary<string, string>();
            foreach (TypeEnumerationValueDescription des in TypeEnumerationValueDescriptions)
            {
                // Later descriptions overwrite earlier ones for the same language. Unlike
                // GetDescription, keys are not trimmed, so "en" and "en " become separate entries.
                if(list.ContainsKey(des.Language))
                {
                    list[des.Language] = des.Name;
                }
                else
                {
                    list.Add(des.Language, des.Name);
                }
            }
            return list;
        }
    }
}
