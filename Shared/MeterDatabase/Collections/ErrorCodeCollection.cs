/*
 * Sortable binding list of ErrorCode entities, which can start empty or from a supplied list of
 * codes.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for ErrorCodeCollection
    /// </summary> 
    public class ErrorCodeCollection : SortableBindingList<ErrorCode>
    {
        /// <summary>
        /// Gives each instance a new empty List.
        /// </summary>
        public ErrorCodeCollection() : base(new List<ErrorCode>())
        {
        }

        public ErrorCodeCollection(List<ErrorCode> list) : base(list)
        {
        }
    }
} 
