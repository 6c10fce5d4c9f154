/*
 * Sortable binding list for MeterObjectPassword entities, created empty or from an existing list
 * of password records.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterObjectPasswordCollection
    /// </summary>
    public class MeterObjectPasswordCollection : SortableBindingList<MeterObjectPassword>
    {
        public MeterObjectPasswordCollection() : base(new List<MeterObjectPassword>())
        {
        }

        /// <summary>
        /// The supplied list forms the collection's starting contents.
        /// </summary>
        public MeterObjectPasswordCollection(List<MeterObjectPassword> list) : base(list)
        {
        }
    }
}
