/*
 * Holds one language-specific name for a TypeEnumerationValue and, when linked to a value,
 * registers itself in that value's TypeEnumerationValueDescriptions collection.
 */
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class TypeEnumerationValueDescription : SimpleDomainObject<int>
    {
        private string language;
        private string name;
        private TypeEnumerationValue typeEnumerationValue;

        public TypeEnumerationValueDescription(string language, string name, TypeEnumerationValue typeEnumerationValue)
        {
            this.language = language;
            this.name = name;
            // Assigned through the property rather than the field, so the setter adds this
            // description to the value's collection; a null value skips that step.
            TypeEnumerationValue = typeEnumerationValue;
        }

        public TypeEnumerationValueDescription(string language, string name)
            : this(language, name, (TypeEnumerationValue)null)
        {
        }


        /// <summary>
        /// The parameterless form gives an empty language and name and no linked value.
        /// </summary>
        public TypeEnumerationValueDescription()
            : this(string.Empty, string.Empty, (TypeEnumerationValue)null)
        {
        }

        public virtual string Language
        {
            get { return language; }
            set { language = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        public virtual TypeEnumerationValue TypeEnumerationValue
        {
            get { return typeEnumerationValue; }
            set
            {
                typeEnumerationValue = value;
                // The Contains check keeps repeated assignments of the same value from listing
                // this description more than once.
                if (typeEnumerationValue != null && !typeEnumerationValue.TypeEnumerationValueDescriptions.Contains(this))
                {
                    typeEnumerationValue.TypeEnumerationValueDescriptions.Add(this);
                }
            }
        }
    }
}
