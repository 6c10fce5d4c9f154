/*
 * Sortable binding list of MeterObject entities, which starts empty or takes an existing list.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterObjectCollection
    /// </summary>
    public class MeterObjectCollection :
    SortableBindingList<MeterObject>
    {
        public MeterObjectCollection() : base(new List<MeterObject>())
        {
        }

        /// <summary>
        /// Passes the caller's list straight to the base constructor.
        /// </summary>
        public MeterObjectCollection(List<MeterObject> list) : base(list)
        {
        }
    }
} 
