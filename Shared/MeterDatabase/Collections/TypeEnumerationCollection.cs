/*
 * Sortable binding list for TypeEnumeration entities; start it empty or pass in a list already
 * loaded elsewhere.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for TypeEnumerationCollection
    /// </summary>
    public class TypeEnumerationCollection : SortableBindingList<TypeEnumeration>
    {
        public TypeEnumerationCollection() : base(new List<TypeEnumeration>())
        {
        }

        /// <summary>
        /// Hands the given list to the base as starting contents.
        /// </summary>
        public TypeEnumerationCollection(List<TypeEnumeration> list) : base(list)
        {
        }
    }
}
