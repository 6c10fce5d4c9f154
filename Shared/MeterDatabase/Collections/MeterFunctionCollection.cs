/*
 * Sortable binding list for MeterFunction entities, built from nothing or from a list the caller
 * already has.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterFunctionCollection
    /// </summary>
    public class MeterFunctionCollection :
    SortableBindingList<MeterFunction>
    {
        /// <summary>
        /// Each instance starts on its own empty List.
        /// </summary>
        public MeterFunctionCollection() : base(new List<MeterFunction>())
        {
        }

        public MeterFunctionCollection(List<MeterFunction> list) : base(list)
        {
        }
    }
}
