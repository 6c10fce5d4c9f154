/*
 * Sortable binding list of UniprogMeterObject entities, which can be built empty or from a
 * supplied list.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for UniprogMeterObjectCollection
    /// </summary>
    public class UniprogMeterObjectCollection :
    SortableBindingList<UniprogMeterObject>
    {
        public UniprogMeterObjectCollection() : base(new List<UniprogMeterObject>())
        {
        }

        /// <summary>
        /// The caller's list becomes the initial set of entries.
        /// </summary>
        public UniprogMeterObjectCollection(List<UniprogMeterObject> list) : base(list)
        {
        }
    }
}
