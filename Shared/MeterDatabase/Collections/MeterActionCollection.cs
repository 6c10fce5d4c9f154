/*
 * Sortable binding list holding MeterAction entities, created either empty or around a given list.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterActionCollection
    /// </summary> 
    public class MeterActionCollection : SortableBindingList<MeterAction>
    {
        /// <summary>
        /// A fresh List per instance keeps collections from sharing storage.
        /// </summary>
        public MeterActionCollection() : base(new List<MeterAction>())
        {
        }

        public MeterActionCollection(List<MeterAction> list) : base(list)
        {
        }
    }
} 
