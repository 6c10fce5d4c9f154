/*
 * Sortable binding list of ConnectionLayer entities that can also produce a SortedList pairing
 * each layer with its clIndex.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Shared.MeterDatabase.Entities;
using System;

namespace Shared.MeterDatabase.Collections
{
    /// <summary>
    /// Class Definition for ConnectionLayerCollection
    /// </summary> 
    public class ConnectionLayerCollection :
    SortableBindingList<ConnectionLayer>
    {
        public ConnectionLayerCollection() : base(new List<ConnectionLayer>())
        {
        }

        public ConnectionLayerCollection(List<ConnectionLayer> list) : base(list)
        {
        }

        /// <summary>
        /// Keys are the layers themselves, so ConnectionLayer's default comparer sets order and
        /// uniqueness, not clIndex; an equal key makes Add throw.
        /// </summary>
        public SortedList<ConnectionLayer, long> Sort()
        {
            SortedList<ConnectionLayer, long> SortorderList = new SortedList<ConnectionLayer, long>();
            try
            {
                foreach (var item in Items)
                {
                    SortorderList.Add(item, item.clIndex);
                }
            }
            catch (Exception ex)
            {

                // Failures resurface as a plain Exception carrying the original's full text.
                throw new Exception(ex.ToString(), ex.InnerException);
            }

            return SortorderList;
        }
    }
} 
