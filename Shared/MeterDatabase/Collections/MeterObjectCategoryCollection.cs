/*
 * Sortable binding list of MeterObjectCategory entities, constructed either empty or from a
 * caller's list of categories.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterObjectCategoryCollection
    /// </summary>
    public class MeterObjectCategoryCollection :
    SortableBindingList<MeterObjectCategory>
    {
        /// <summary>
        /// Backs the collection with a new empty List of categories.
        /// </summary>
        public MeterObjectCategoryCollection() : base(new List<MeterObjectCategory>())
        {
        }

        public MeterObjectCategoryCollection(List<MeterObjectCategory> list) : base(list)
        {
        }
    }
}
