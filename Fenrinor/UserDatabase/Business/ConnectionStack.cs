/*
 * Models a named, typed connection stack that owns a list of ConnectionLayer items, as a domain
 * object with an int key. AddLayer and RemoveLayer update the list and the layer's back-reference
 * together. The layer's ConnectionStack setter checks Contains, so the layer is not added twice.
 */
using System;
using System.Collections.Generic;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserDatabase.Business
{
    [Serializable]
    public class ConnectionStack : SimpleDomainObject<int>
    {
        #region Constructors and Destructor
        /// <summary>
        /// Layers is not set here and is created on first read.
        /// </summary>
        public ConnectionStack(string name, string type)
        {
            this.name = name;
            this.type = type;
        }

        public ConnectionStack() : this(string.Empty, string.Empty)
        {
        }
        #endregion

        #region Public Properties
        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信スタック名")]
        [System.ComponentModel.Description("")]
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信の種類")]
        [System.ComponentModel.Description("")]
        public virtual string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信階層")]
        [System.ComponentModel.Description("")]
        public virtual IList<ConnectionLayer> Layers
        {
            // The list is created lazily, so a null assigned through the setter becomes a new
            // empty list on the next read. It keeps insertion order rather than LayerIndex order.
            get
            {
                if (layers == null)
                {
                    layers = new List<ConnectionLayer>();
                }
                return layers;
            }
            set
            {
                layers = value;
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Adds to the list first, so the layer setter's Contains check skips a second add. A layer
        /// taken from another stack stays in that stack's Layers as well.
        /// </summary>
        public virtual void AddLayer(ConnectionLayer layer)
        {
            Layers.Add(layer);
            layer.ConnectionStack = this;
        }

        /// <summary>
        /// Clears the back-reference even when the layer was not in this list.
        /// </summary>
        public virtual void RemoveLayer(ConnectionLayer layer)
        {
            Layers.Remove(layer);
            layer.ConnectionStack = null;
        }
        #endregion

        #region Fields
        private string name;

        private string type;

        private IList<ConnectionLayer> layers;
        #endregion
    }
}
