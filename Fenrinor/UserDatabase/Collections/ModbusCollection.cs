/*
 * Provides a bindable, sortable list of Modbus items built on SortableBindingList. It can be
 * created empty or filled from an existing IList.
 */
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Collections;
using Fenrinor.UserDatabase.Business;

namespace Fenrinor.UserDatabase.Collections
{
    /// <summary>
    /// Modbusコレクションクラスです
    /// </summary>
    [System.Serializable]
    public class ModbusCollection : SortableBindingList<Modbus>
    {
        #region Constructors and Destructor
        public ModbusCollection()
        {

        }
        public ModbusCollection(IList<Modbus> list)
        {
            this.AddRange(list);
        }
        #endregion
    }
}
