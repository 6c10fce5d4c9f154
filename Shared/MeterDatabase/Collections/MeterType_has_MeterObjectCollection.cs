/*
 * Sortable binding list of MeterType_has_MeterObject link entities, constructed empty or from a
 * caller-supplied list of these links.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterType_has_MeterObjectCollection
    /// </summary>
    public class MeterType_has_MeterObjectCollection :
    SortableBindingList<MeterType_has_MeterObject>
    {
        /// <summary>
        /// Allocates a new empty List so instances stay independent.
        /// </summary>
        public MeterType_has_MeterObjectCollection() : base(new List<MeterType_has_MeterObject>())
        {
        }

        public MeterType_has_MeterObjectCollection(List<MeterType_has_MeterObject> list) : base(list)
        {
        }
    }
} 
