/*
 * Binding list with sorting for MeterObjectUnusualFormat entities; construct it empty or hand it
 * an existing list of these records.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterObjectUnusualFormatCollection
    /// </summary>
    public class MeterObjectUnusualFormatCollection :
    SortableBindingList<MeterObjectUnusualFormat>
    {
        /// <summary>
        /// Creates a separate empty List for each new collection.
        /// </summary>
        public MeterObjectUnusualFormatCollection() : base(new List<MeterObjectUnusualFormat>())
        {
        }

        public MeterObjectUnusualFormatCollection(List<MeterObjectUnusualFormat> list) : base(list)
        {
        }
    }
}
