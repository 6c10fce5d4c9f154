using Fenrinor.ConnectionFramework.Base;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

namespace Fenrinor.ConnectionFramework
{
    /*************************************************************/
    // 
    // Data item is used to handle arbitrary data
    // There are three different concepts usef:
    //   1) Standalone data item created directly from string
    //   2) Data item in collection of items where each item has parent. This is used when processing batch of data, by passing each line to the data item for processing.
    //      When line is evaluated at that moment, own data item is createad an passaed to next level processing, where data is splitted into items. Then each item is passedto 
    //      he next level. Thas way we create hierarchy of data items.
    //      Also like in single data item case, data is indivisible onto sufficiently small engognal elements, and so data is again multiple inherited to next level. Again new item is created
    //      for which parent link is set. Thus, item is list of lists of list since each part in N-level hierarchy inherits list from parent.
    //   3) Data item in a collection of items where there is no hierarchy. This is used after processing which resulted in one or more elements per item but at least reslt of parent element depends
    //      on processing of sublements, but with no strict internal hierarchy as in case 2. Here the one item remains one item in collection during processing. In other words, parent item
    //      is coptinously overwriten with new combined item. Thus, element collection is passed to children with no chance to create multilevel hierarchy.

    //
    // Semantics:
    //    Collection we denote with element "s" Ex: List<UtDataItem>
    //    All elements having some member object we denote directly with Ex: DataSet
    //
    /*************************************************************/

    public class UtDataItem
    {
        #region Fields
        // Parent element, if any for hierarcial structures
        private UtDataItem parent;

        #endregion
        #region Constructors
        public UtDataItem()
        {
            this.parent = null;
        }

        public UtDataItem(UtDataItem parent)
        {
            this.parent = parent;
        }

        #endregion
        #region Public

        public override string ToString()
        {
            return "UtDataMode";
        }

        // Entry to parsing. Each derived type should implement its own parse method
        public virtual void Parse(string data)
        {
            // Any type that is parsed must override this; the base version always throws.
            throw new Exception("Data is not parsed completely");
        }

        public virtual List<UtDataSet> GetDataSets()
        {
            // A new empty list is returned on every call, so changing it does not affect the item.
            return new List<UtDataSet>();
        }

        // Returns number of datset in an item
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

        /// <summary>
        /// Kept out of XML so the serializer does not follow the link back up from child to parent.
        /// </summary>
        [XmlIgnore]
        public UtDataItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public virtual UtDataMode Mode
        {
            get
            {
                // Mode is read from the root of the parent chain, so every item in one hierarchy
                // shares a single mode. A root without an override reports NotSet. The parent
                // chain must not loop, or this recursion never ends.
                if(parent != null)
                {
                    return parent.Mode;
                }
                return UtDataMode.NotSet;
            }
            set
            {
                // Assignment is passed up to the root. On an item with no parent nothing is
                // stored, so the value is only kept if a derived root overrides Mode.
                if(parent != null)
                {
                    parent.Mode = value;
                }
            }
        }

        #endregion
    }

}
