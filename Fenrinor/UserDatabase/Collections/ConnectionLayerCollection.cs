/*
 * Provides a bindable, sortable list of ConnectionLayer items built on SortableBindingList. Its
 * Sort method returns the layers keyed and ordered by LayerIndex.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Collections;
using Fenrinor.UserDatabase.Business;

namespace Fenrinor.UserDatabase.Collections
{
    /// <summary>
    /// 通信階層コレクションクラスです
    /// </summary>
    [System.Serializable]
    public class ConnectionLayerCollection : SortableBindingList<ConnectionLayer>
    {
        #region Constructors and Destructor
        public ConnectionLayerCollection()
        {

        }
        /// <summary>
        /// Adds each item of list to this collection in its existing order.
        /// </summary>
        public ConnectionLayerCollection(IList<ConnectionLayer> list)
        {
            this.AddRange(list);
        }
        #endregion
        /// <summary>
        /// Builds a new SortedList with the layers as keys, ordered through
        /// ConnectionLayer.CompareTo, and each LayerIndex as the value. The collection itself is
        /// not reordered. For example, layers with indexes 2, 0 and 1 come out in the order 0, 1,
        /// 2. Two layers that share an index count as duplicate keys, so Add throws and the error
        /// is rethrown as a plain Exception.
        /// </summary>
        public System.Collections.Generic.SortedList<ConnectionLayer, int> Sort()
        {
            System.Collections.Generic.SortedList<ConnectionLayer, int> list = new System.Collections.Generic.SortedList<ConnectionLayer, int>();
            try
            {
                foreach (ConnectionLayer item in this.Items)
                {
                    list.Add(item, item.LayerIndex);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.ToString(), ex.InnerException);
            }
            return list;
        }
    }
}
