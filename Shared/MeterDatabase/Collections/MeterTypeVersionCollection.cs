/*
 * Sortable binding list of MeterTypeVersion entities, which can begin empty or be filled from an
 * existing list of versions.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterTypeVersionCollection
    /// </summary> 
    public class MeterTypeVersionCollection :
    SortableBindingList<MeterTypeVersion>
    {
        /// <summary>
        /// Begins from a fresh empty List of versions.
        /// </summary>
        public MeterTypeVersionCollection() : base(new List<MeterTypeVersion>())
        {
        }

        public MeterTypeVersionCollection(List<MeterTypeVersion> list) : base(list)
        {
        }
    }
} 
