/*
 * Holds MeterActionType entities in a sortable binding list; callers pick an empty start or pass
 * an existing list.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for MeterActionTypeCollection
    /// </summary> 
    public class MeterActionTypeCollection : SortableBindingList<MeterActionType>
    {
        public MeterActionTypeCollection() : base(new List<MeterActionType>())
        {
        }

        /// <summary>
        /// The given list becomes the base list's starting contents.
        /// </summary>
        public MeterActionTypeCollection(List<MeterActionType> list) : base(list)
        {
        }
    }
} 
