/*
 * Holds MeterTypeGroup entities in a sortable binding list that starts empty or from a caller's
 * list.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterTypeGroupCollection
    /// </summary>
    public class MeterTypeGroupCollection :
    SortableBindingList<MeterTypeGroup>
    {
        public MeterTypeGroupCollection() : base(new List<MeterTypeGroup>())
        {
        }

        /// <summary>
        /// Uses the caller's groups as initial contents.
        /// </summary>
        public MeterTypeGroupCollection(List<MeterTypeGroup> list) : base(list)
        {
        }
    }
}
