/*
 * Holds MeterObjectInterval entities in a sortable binding list that begins empty or from a
 * supplied list of intervals.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterObjectIntervalCollection
    /// </summary>
    public class MeterObjectIntervalCollection : SortableBindingList<MeterObjectInterval>
    {
        /// <summary>
        /// Starts with a new, unshared empty List of intervals.
        /// </summary>
        public MeterObjectIntervalCollection() : base(new List<MeterObjectInterval>())
        {
        }

        public MeterObjectIntervalCollection(List<MeterObjectInterval> list) : base(list)
        {
        }
    }
}
