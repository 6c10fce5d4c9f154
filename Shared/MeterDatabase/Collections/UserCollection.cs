/*
 * Sortable binding list of User entities, created empty or from a given list of users.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for UserCollection
    /// </summary>
    public class UserCollection : SortableBindingList<User>
    {
        /// <summary>
        /// Backs each instance with a new empty List.
        /// </summary>
        public UserCollection() : base(new List<User>())
        {
        }

        public UserCollection(List<User> list) : base(list)
        {
        }
    }
}
