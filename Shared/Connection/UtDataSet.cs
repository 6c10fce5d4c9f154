/*
 * Models a message as a tree. UtDatamessage holds blocks, a UtDataBlock holds lines split at CR
 * LF, and a UtDataLine holds data sets split at ')'. A UtDataSet has the form address(value*unit).
 * Parse walks down the tree: each level splits its text and hands the pieces to new children
 * created with itself as parent. ToString walks back up, rejoining the pieces, and the message
 * level adds STX, ETX or EOT framing and a BCC. GetDataSets, DataSetCount and GetDataLines flatten
 * the tree. Parsed data sets also update DaylightSavingTimeHelper. ACK and NAK subclasses are
 * one-character replies with no data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Shared.Connection;

namespace Shared.Connection
{
    /// <summary>
    /// Class as primerary data container
    /// </summary>
    public class UtDataSet : UtDataItem
    {
        public string Value { get; set; }
        public string AddressId { get; set; }
        public string Unit { get; set; }

        /// <summary>
        /// Constructor wit Adress, value and unit
        /// </summary>
        /// <param name="addressId">The address</param>
        /// <param name="value">The value</param>
        /// <param name="unit">The unit</param>
        public UtDataSet(string addressId, string value, string unit)
        {
            AddressId = addressId;
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// Constructor with parent
        /// </summary>
        /// <param name="parent">The parent in the tree structure</param>
        public UtDataSet(UtDataItem parent)
            : base(parent)
        {
            // Children created by a parent start with empty strings, which keeps ToString usable
            // since it calls Unit.Equals.
            AddressId = "";
            Value = "";
            Unit = "";
        }

        public UtDataSet()
            : base()
        {
        }

        public override string ToString()
        {
            // The '*' separator is written only when there is a unit: address 1.8.0, value 12,
            // unit kWh gives "1.8.0(12*kWh)", and an empty unit gives "1.8.0(12)".
            String unit = "*";
            if (Unit.Equals(String.Empty))
            {
                unit = "";
            }
            return AddressId + '(' + Value + unit + Unit + ')';
        }

        public override void Parse(string data)
        {
            // UtDataLine splits on ')' and passes the text without it; this check also accepts a
            // single data set string that still ends in ')'.
            if (data.EndsWith(")"))
            {
                data = data.Remove(data.Length - 1);
            }
            int bracketIndex = data.IndexOf('(');

            // Text without '(' is taken whole as the value, with empty address and unit, and is
            // not passed to DaylightSavingTimeHelper.
            if (bracketIndex == -1)
            {
                AddressId = "";
                Value = data;
                Unit = "";
                return;
            }

            // Example: "1.8.0(001234.5*kWh" gives address "1.8.0" and leaves "001234.5*kWh" for
            // value and unit.
            AddressId = (bracketIndex > 0) ? data.Substring(0, bracketIndex) : "";
            data = data.Substring(bracketIndex + 1);
            // Only the first '*' separates; any later '*' stays in the unit.
            int separatorIndex = data.IndexOf('*');

            if (separatorIndex == -1)
            {
                Value = data;
                Unit = "";
            }
            else
            {
                Value = data.Substring(0, separatorIndex);
                Unit = data.Substring(separatorIndex + 1);
            }
            // Records the latest value per address; the helper skips the call when the address or
            // the value is empty, as with "(12)".
            DaylightSavingTimeHelper.AddOrUpdateValue(AddressId, Value);
        }
        #region Interface implementation

        public override List<UtDataSet> GetDataSets()
        {
            // A data set is a leaf, so it lists itself and counts as one.
            return new List<UtDataSet>() { this }; 
        }


        public override int DataSetCount
        {
            get { return 1; }
        }


        public override List<UtDataLine> GetDataLines()
        {
            throw new Exception("It's impossible to create a DataLine from a DataSet");
        }
        #endregion
    }

    /// <summary>
    /// Class for a text line (ending with carriage return line feed) with a processing list of Datasets
    /// </summary>
    public class UtDataLine : UtDataItem
    {
        readonly List<UtDataSet> dataSets = new List<UtDataSet>();

        public UtDataLine()
            : base()
        {
        }
        public UtDataLine(UtDataItem parent)
            : base(parent)
        {
        }

        public void Add(UtDataSet dataset)
        {
            // Re-parents the data set to this line even if it was created with another parent.
            dataset.Parent = this;
            dataSets.Add(dataset);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // Data sets are concatenated with no separator, each writing its own closing ')'.
            for (int i = 0; i < dataSets.Count; i++)
            {
                result.Append(dataSets[i]);
            }

            return result.ToString();
        }

        #region Interface implementation

        public override void Parse(string data)
        {
            // Splitting on ')' removes every closing bracket, and empty pieces are dropped, so
            // "1.8.0(12*kWh)2.8.0(3*kWh)" yields two data sets and a trailing ')' adds none.
            string[] clear_list = data.Split(new char[] { ')' }, StringSplitOptions.RemoveEmptyEntries);
            
            // Parse appends to the existing list, so parsing into the same line twice doubles its
            // data sets.
            for (int i = 0; i < clear_list.Length; i++)
            {
                UtDataSet dataset = new UtDataSet(this);
                dataset.Parse(clear_list[i]);
                Add(dataset);
            }
        }

        public override List<UtDataSet> GetDataSets()
        {
            // Returns the live list, not a copy, as Item does.
            return dataSets;
        }


        public override int DataSetCount
        {
            get { return dataSets.Count; }
        }
        public override List<UtDataLine> GetDataLines()
        {
            return new List<UtDataLine>(1) { this };
        }

        #endregion

        public List<UtDataSet> Item
        {
            get { return dataSets; }
        }


    }

    /// <summary>
    /// Class for a blokc of datata lines and each datalines with it's owm dataset overblockl
    /// </summary>
    public class UtDataBlock : UtDataItem
    {
        readonly List<UtDataLine> lines = new List<UtDataLine>();

        public UtDataBlock()
            : base()
        {
        }

        public UtDataBlock(UtDataItem parent)
            : base(parent)
        {
        }

        public void Add(UtDataLine block)
        {
            block.Parent = this;
            lines.Add(block);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < lines.Count; i++)
            {
                // Lines are joined with CR LF between them; when this block's Mode reports ReadOut
                // one more CR LF ends the block, which UtDatamessage then follows with "!\r\n".
                if (i != 0)
                {
                    result.Append("\r\n");
                }
                result.Append(lines[i]);
            }

            if (Mode == UtDataMode.ReadOut)
            {
                result.Append("\r\n");
            }
            return result.ToString();
        }

        #region Interface implementation

        public override void Parse(string data)
        {
            // Empty pieces are dropped, so blank lines and a trailing CR LF create no line
            // objects.
            string[] clear_list = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

	        for (int i = 0; i < clear_list.Length; i++)
            {
                UtDataLine block = new UtDataLine(this);
                block.Parse(clear_list[i]);
                Add(block);
            }
        }


        public override List<UtDataSet> GetDataSets()
        {
            // Collects data sets line by line, in order, into a new list that shares the data set
            // objects with the tree.
            List<UtDataSet> dataSetList = new List<UtDataSet>();
            foreach (var line in lines)
            {
                dataSetList.AddRange(line.GetDataSets());
            }
            return dataSetList;
        }

        public override int DataSetCount
        {
            get
            {
                // Sums the line counts without building the flattened list.
                int n = 0;
                foreach (var line in lines)
                {
                    n += line.DataSetCount;
                }
                return n;
            }
        }

        public override List<UtDataLine> GetDataLines()
        {
            return lines;
        }
        #endregion

        public List<UtDataLine> Item
        {
            get { return lines; }
        }

    }


    /// <summary>
    /// Class for teh data message
    /// </summary>
    [XmlInclude(typeof(UtDataBlock))]
    [XmlInclude(typeof(UtDataLine))]
    [XmlInclude(typeof(UtDataSet))]
    public class UtDatamessage : UtDataItem
    {
        /// <summary>
        /// Each entry is one framed block: every Parse call adds one UtDataBlock, and ToString
        /// frames each entry separately.
        /// </summary>
        readonly List<UtDataItem> partialBlocks = new List<UtDataItem>();
        /// <summary>
        /// Mode reads and writes this field, and Parse and ToString switch on the field directly.
        /// </summary>
        private UtDataMode mode;

        /// <summary>
        /// Constructor with defined mode
        /// </summary>
        /// <param name="mode">The datamessage mode</param>
        public UtDatamessage(UtDataMode mode)
        {
            this.mode = mode;
        }

        public UtDatamessage(UtDataItem parent, UtDataMode mode)
            : base(parent)
        {
            this.mode = mode;
        }
        public UtDatamessage()
            : base()
        {
        }


        public void Add(UtDataItem item)
        {
            item.Parent = this;
            partialBlocks.Add(item);
        }

        public override UtDataMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        public override string ToString()
        {
            StringBuilder bytes = new StringBuilder();

            if (mode == UtDataMode.ReadOut)
            {
                // Only the first entry is written in read-out mode, and a message with no entries
                // throws at this index.
                string block = partialBlocks[0].ToString();
                bytes.Append((char)ControlCodes.STX);
                bytes.Append(block);
                bytes.Append("!\r\n");
                bytes.Append((char)ControlCodes.ETX);
                // This BCC is computed over the block text together with the "!\r\n" and ETX that
                // are sent after it.
                bytes.Append((char)Shared.Infra.ISO1155.StringBCC(block + "!\r\n" + (char)ControlCodes.ETX));
            }
            else
            {
                // Example with entries A and B: STX, A, EOT, BCC of A+EOT, then STX, B, ETX, BCC
                // of B+ETX. The STX stays outside the BCC, and only the last block carries ETX.
                for (int i = 0; i < partialBlocks.Count; i++)
                {
                    string block = partialBlocks[i].ToString();
                    bytes.Append((char)ControlCodes.STX);
                    if (i == partialBlocks.Count - 1)
                        block += (char)ControlCodes.ETX;
                    else
                        block += (char)ControlCodes.EOT;

                    bytes.Append(block);
                    bytes.Append((char)Shared.Infra.ISO1155.StringBCC(block));
                }
            }

            Shared.Infra.ISO1155.StringReadable(bytes.ToString());
            return bytes.ToString();
        }

        #region Interface implementation

        public override void Parse(string data)
        {
            // The block is created with this message as parent before the mode check, but it is
            // attached only in the two supported modes.
            UtDataBlock block = new UtDataBlock(this);
            switch (mode)
            {
                // ReadOut and Programming parse the same way; each call adds one more block, which
                // is how DataStructure1107Factory gathers programming frames in one message.
                case UtDataMode.ReadOut:
                    block.Parse(data);
                    Add(block);

                    break;
                case UtDataMode.Programming:
                    block.Parse(data);
                    Add(block);
                    break;

                // Any other mode, including NotSet as stored by the ACK and NAK subclasses, throws
                // here.
                default:
                    throw new Exception("Only ReadOut and Programming mode are supported");
            }
        }


        public override List<UtDataSet> GetDataSets()
        {
            // Flattens all entries into a new list in entry order.
            List<UtDataSet> dataSetList = new List<UtDataSet>();
            foreach (var item in partialBlocks)
            {
                dataSetList.AddRange(item.GetDataSets());
            }
            return dataSetList;
        }

        public override int DataSetCount
        {
            get
            {
                int n = 0;
                foreach (var item in partialBlocks)
                {
                    n += item.DataSetCount;
                }
                return n;
            }
        }

        public override List<UtDataLine> GetDataLines()
        {
            List<UtDataLine> dataLinesList = new List<UtDataLine>();
            foreach (var item in partialBlocks)
            {
                dataLinesList.AddRange(item.GetDataLines());
            }
            return dataLinesList;
        }
        #endregion

        #region Proppertydefinition

        /// <summary>
        /// Exposes the live list; items added to it directly do not get this message as parent,
        /// unlike items passed to Add.
        /// </summary>
        public List<UtDataItem> Item
        {
            get { return partialBlocks; }
        }

        #endregion
    }

    /// <summary>
    /// Acknowlegde preoperty class
    /// </summary>
    public class UtAckMessage : UtDatamessage
    {
        /// <summary>
        /// The base constructor stores NotSet in the field that Parse switches on.
        /// </summary>
        public UtAckMessage()
            : base(UtDataMode.NotSet)
        {

        }


        #region Interface implementation
        /// <summary>
        /// This auto-property is separate from the base field, so setting Mode here does not change
        /// what Parse switches on.
        /// </summary>
        public override UtDataMode Mode { get; set; }

        public override string ToString()
        {
            // Serializes to the ACK character alone, with no STX, terminator or BCC.
            var result = new String((char)ControlCodes.ACK, 1);

            return result;
        }


        /// <summary>
        /// Reports no data: an empty list and a count of zero.
        /// </summary>
        public override List<UtDataSet> GetDataSets()
        {
            return new List<UtDataSet>();
        }

        public override int DataSetCount
        {
            get
            {
                return 0;
            }
        }

        public override List<UtDataLine> GetDataLines()
        {
            return new List<UtDataLine>();
        }
        #endregion
    }

    /// <summary>
    /// Class for the negative acknowlede message
    /// </summary>
    public class UtNakMessage : UtDatamessage
    {

        public UtNakMessage()
            : base(UtDataMode.NotSet)
        {
        }

        #region Interface implementation
        /// <summary>
        /// As in UtAckMessage, Mode is kept apart from the base field.
        /// </summary>
        public override UtDataMode Mode { get; set; }

        public override string ToString()
        {
            // Same shape as UtAckMessage, but the single character is NAK.
            var result = new String((char)ControlCodes.NAK, 1);
            return result;
        }


        public override List<UtDataSet> GetDataSets()
        {
            return new List<UtDataSet>();
        }

        public override int DataSetCount
        {
            get
            {
                return 0;
            }
        }

        public override List<UtDataLine> GetDataLines()
        {
            return new List<UtDataLine>();
        }

        #endregion
    }
}
