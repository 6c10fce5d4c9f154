/*
 * Sortable binding list of MeterType entities, created empty or from a given list.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterTypeCollection
    /// </summary>
    public class MeterTypeCollection : SortableBindingList<MeterType>
    {
        /// <summary>
        /// Each collection gets its own new empty List.
        /// </summary>
        public MeterTypeCollection() : base(new List<MeterType>())
        {
        }

        public MeterTypeCollection(List<MeterType> list) : base(list)
        {
        }
    }
} 
