/*
 * Typed list of ConnectionProperty entities built on MultipleSortableBindingList, starting empty
 * or from a supplied list.
 */
using Shared.Infra;
using Shared.MeterDatabase.Entities;
using System.Collections.Generic;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for ConnectionPropertyCollection
    /// </summary> 
    public class ConnectionPropertyCollection : MultipleSortableBindingList<ConnectionProperty>
    {
        /// <summary>
        /// Uses a new empty List so no other instance shares it.
        /// </summary>
        public ConnectionPropertyCollection() :
            base(new List<ConnectionProperty>())
        {
        }

        public ConnectionPropertyCollection(List<ConnectionProperty> list) : base(list)
        {
        }
    }
} 
