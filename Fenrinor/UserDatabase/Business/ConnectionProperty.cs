/*
 * Stores one key/value string pair belonging to a ConnectionLayer, as a domain object with an int
 * key. Its Layer setter adds this property to the layer's Properties list unless it is already
 * there. Setting Layer or calling ConnectionLayer.AddProperty therefore leaves both sides linked.
 */
using System;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserDatabase.Business
{
    [Serializable]
    public class ConnectionProperty : SimpleDomainObject<int>
    {
        #region Constructors and Destructor
        /// <summary>
        /// Assigns the layer field directly, without adding this property to layer.Properties.
        /// </summary>
        public ConnectionProperty(string key, string value, ConnectionLayer layer)
        {
            this.propKey = key;
            this.propValue = value;
            this.layer = layer;
        }

        public ConnectionProperty()
            : this(string.Empty, string.Empty, null)
        {
        }

        #endregion

        #region Public Properties
        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信プロパティ名")]
        [System.ComponentModel.Description("")]
        public virtual string Key
        {
            get
            {
                return propKey;
            }
            set
            {
                propKey = value;
            }
        }

        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信プロパティ値")]
        [System.ComponentModel.Description("")]
        public virtual string Value
        {
            get
            {
                return propValue;
            }
            set
            {
                propValue = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("EM OPC")]
        [System.ComponentModel.DisplayName("通信プロパティ値階層")]
        [System.ComponentModel.Description("")]
        public virtual ConnectionLayer Layer
        {
            get
            {
                return layer;
            }
            // The Contains check keeps AddProperty from listing this property twice. Changing or
            // clearing the layer leaves this property in the old layer's list; RemoveProperty is
            // the call that removes it from the list.
            set
            {
                layer = value;
                if (layer != null && !layer.Properties.Contains(this))
                {
                    layer.Properties.Add(this);
                }
            }
        }
        #endregion

        #region Fields
        private string propKey;
        
        private string propValue;

        private ConnectionLayer layer;
        #endregion
    }
}
