/*
 * Provides a base node for parsed data that sits in a parent chain and supplies empty defaults: no
 * data sets, a count of zero, no data lines, and a Parse that throws. Mode is not stored on the
 * node; reads and writes pass up through the parents to the topmost item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;

using Shared.Infra.Log;
using Shared.Business.Reports;

namespace Shared.Connection
{
    public class UtDataItem
    {
        /// <summary>
        /// Null marks the top of the chain; it is set only through the constructors.
        /// </summary>
        private UtDataItem parent;

        public UtDataItem()
        {
            parent = null;
        }

        public UtDataItem(UtDataItem parent)
        {
            this.parent = parent;
        }

        public override string ToString()
        {
            return "UtDataMode";
        }

        public virtual void Parse(string data)
        {
            // Calling Parse on the base type always throws, so any item that is to be parsed needs
            // an override.
            throw new Exception("Data is not parsed completely");
        }

        public virtual List<UtDataSet> GetDataSets()
        {
            return new List<UtDataSet>();
        }

        public virtual int DataSetCount
        {
            get
            {
                return 0;
            }
        }

        public virtual List<UtDataLine> GetDataLines()
        {
            return new List<UtDataLine>();
        }

        [XmlIgnore]
        public UtDataItem Parent
        {
            set
            {
            }
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Example: in a chain child, parent, root, setting Mode on the child reaches the root's
        /// setter; with no parent left, the base setter stores nothing, and the getter returns
        /// NotSet, unless the root overrides Mode.
        /// </summary>
        public virtual UtDataMode Mode
        {
            set
            {
                if (parent != null)
                {
                    parent.Mode = value;
                }
            }
            get
            {
                if (parent != null)
                {
                    return parent.Mode;
                }
                return UtDataMode.NotSet;
            }
        }
    }
}
