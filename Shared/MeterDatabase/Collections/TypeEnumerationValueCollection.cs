/*
 * Binding list with sorting for TypeEnumerationValue entities, created empty or from an existing
 * list of values.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for TypeEnumerationValueCollection
    /// </summary>
    public class TypeEnumerationValueCollection :
    SortableBindingList<TypeEnumerationValue>
    {
        /// <summary>
        /// Starts every instance on its own new empty List.
        /// </summary>
        public TypeEnumerationValueCollection() : base(new List<TypeEnumerationValue>())
        {
        }

        public TypeEnumerationValueCollection(List<TypeEnumerationValue> list) : base(list)
        {
        }
    }
} 
