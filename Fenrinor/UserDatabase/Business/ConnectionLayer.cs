/*
 * Models one layer of a connection stack as a domain object with an int key. It holds a type
 * string, an index used for ordering, a reference to its owning ConnectionStack and a lazily
 * created list of ConnectionProperty items. The ConnectionStack setter and the AddProperty and
 * RemoveProperty methods keep both sides of each parent-child link in step. Setting a parent also
 * adds this object to that parent's list unless it is already there, so stack.AddLayer(layer) and
 * layer.ConnectionStack = stack end in the same state.
 */
using System;
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserDatabase.Business
{
    /// <summary>
    /// 通信階層クラスです
    /// </summary>
    [Serializable]
    public class ConnectionLayer : SimpleDomainObject<int>, IComparable<ConnectionLayer>
    {
        #region Constructors and Destructor
        /// <summary>
        /// Assigns the stack field directly, so a stack passed here does not get this layer added
        /// to its Layers; use AddLayer or the ConnectionStack setter for that.
        /// </summary>
        public ConnectionLayer(string layerType, int layerIndex, ConnectionStack stack)
        {
            this.layerIndex = layerIndex;
            this.layerType = layerType;
            connectionStack = stack;
        }

        public ConnectionLayer()
            : this(string.Empty, 0, null)
        {
        }
        #endregion

        #region Public Properties
        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信階層の種類")]
        [System.ComponentModel.Description("")]
        public virtual string LayerType
        {
            get
            {
                return layerType;
            }
            set
            {
                layerType = value;
            }
        }

        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信階層のインデックス")]
        [System.ComponentModel.Description("")]
        public virtual int LayerIndex
        {
            get
            {
                return layerIndex;
            }
            set
            {
                layerIndex = value;
            }
        }

        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信スタック")]
        [System.ComponentModel.Description("")]
        public virtual ConnectionStack ConnectionStack
        {
            get
            {
                return connectionStack;
            }
            // The Contains check prevents a second entry when ConnectionStack.AddLayer has already
            // added this layer before calling here. Assigning null or another stack leaves this
            // layer in the old stack's Layers.
            set
            {
                connectionStack = value;
                if (connectionStack != null && !connectionStack.Layers.Contains(this))
                {
                    connectionStack.Layers.Add(this);
                }
            }
        }

        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信プロパティ集合")]
        [System.ComponentModel.Description("")]
        public virtual IList<ConnectionProperty> Properties
        {
            // The list is created on first read, so an assigned null becomes a new empty list on
            // the next read and the getter does not return null.
            get
            {
                if (properties == null)
                {
                    properties = new List<ConnectionProperty>();
                }
                return properties;
            }
            set
            {
                properties = value;
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Adds to the list first, so the Layer setter's Contains check then skips a duplicate add;
        /// calling this twice with the same prop lists it twice.
        /// </summary>
        public virtual void AddProperty(ConnectionProperty prop)
        {
            Properties.Add(prop);
            prop.Layer = this;
        }

        /// <summary>
        /// Removes only the first matching entry, and clears prop's back-reference even when prop
        /// was not in the list.
        /// </summary>
        public virtual void RemoveProperty(ConnectionProperty prop)
        {
            Properties.Remove(prop);
            prop.Layer = null;
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Orders by LayerIndex alone, so two layers with equal indexes compare as equal; other
        /// must not be null.
        /// </summary>
        public virtual int CompareTo(ConnectionLayer other)
        {
            return LayerIndex.CompareTo(other.LayerIndex);
        }
        #endregion

        #region Fields

        private string layerType;

        private int layerIndex;

        private ConnectionStack connectionStack;

        private IList<ConnectionProperty> properties;
        #endregion
    }
}
