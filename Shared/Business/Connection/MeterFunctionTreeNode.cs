/*
 * Builds a tree of meter function nodes in which a node holds either child nodes or a list of
 * meter object values, and keeps a status summarising those values. Parent links are set by
 * AddNode and refreshed every time Nodes is read, and the upward searches depend on them.
 * FindFirstExistingParentNode and Strip are used together: the first walks up this node's
 * ancestors to find one that also exists in another tree, and the second cuts this node's branch
 * at that ancestor. UpdateValues copies differing values from a stored report file into the node's
 * values, collects those rejected by the format check on online import, and then recomputes the
 * status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Shared.Business.Reports;
using Shared.Infra;
using Shared.Infra.MeterObjectFormat;
using Shared.MeterDatabase.Entities;

namespace Shared.Business.Connection
{
    public class MeterFunctionTreeNode
    {
        public MeterFunctionTreeNode ParentMeterFunctionTreeNode { get; private set; }

        public string Description { get; set; }

        /// <summary>
        /// Null until set, so Translation falls back to Description.
        /// </summary>
        private string m_Translation;

        /// <summary>
        /// The list-taking constructor stores the caller's list itself, so later changes to either
        /// one affect both.
        /// </summary>
        private List<MeterFunctionTreeNode> m_MeterFunctionTreeNodes = new List<MeterFunctionTreeNode>();

        public List<MeterObjectValue> MeterObjectValues { get; set; } = new List<MeterObjectValue>();

        public string Translation
        {
            get => m_Translation ?? Description;
            set => m_Translation = value;
        }

        /// <summary>
        /// Only the value-list constructor sets this to true, and then Add(MeterFunctionTreeNode)
        /// throws; the other constructors leave it false, so such nodes accept both children and
        /// values.
        /// </summary>
        readonly bool m_HasMeterObjectValues;

        /// <summary>
        /// Value node: the child list stays empty and Description stays null.
        /// </summary>
        public MeterFunctionTreeNode(List<MeterObjectValue> meterObjectValues)
        {
            MeterObjectValues = meterObjectValues;
            m_HasMeterObjectValues = true;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        /// <summary>
        /// Parent links of these children are not set here; they are set the first time Nodes is
        /// read. Description stays null.
        /// </summary>
        public MeterFunctionTreeNode(List<MeterFunctionTreeNode> meterFunctionTreeNodes)
        {
            m_MeterFunctionTreeNodes = meterFunctionTreeNodes;
            m_HasMeterObjectValues = false;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        public MeterFunctionTreeNode()
        {
            Description = string.Empty;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        public MeterFunctionTreeNode(MeterFunction function)
        {
            Description = function.mfDescription;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        /// <summary>
        /// Goes through Nodes, so the parent links of the existing children are refreshed too.
        /// Unlike Add, this does not check m_HasMeterObjectValues.
        /// </summary>
        public void AddNode(MeterFunctionTreeNode node)
        {
            Nodes.Add(node);
            node.ParentMeterFunctionTreeNode = this;
        }

        public string Name
        {
            get => Description;
            set => Description = value;
        }

        public List<MeterFunctionTreeNode> Nodes
        {
            get
            {
                // Add, the setter and the list constructor do not set parent links, so every read
                // of Nodes sets them again.
                foreach (var meterFunctionTreeNode in m_MeterFunctionTreeNodes)
                {
                    meterFunctionTreeNode.ParentMeterFunctionTreeNode = this;
                }
                return m_MeterFunctionTreeNodes;
            }
            set => m_MeterFunctionTreeNodes = value;
        }

        public MeterFunctionTreeNodeStatus MeterFunctionTreeNodeStatus { get; set; }

        /// <summary>
        /// Does not set the parent link; that happens on the next read of Nodes.
        /// </summary>
        public void Add(MeterFunctionTreeNode meterFunctionTreeNode)
        {
            if (m_HasMeterObjectValues)
            {
                throw new ArgumentException("A MeterFunction can not be added to a MeterFunction that already contains MeterObjectValues");
            }

            m_MeterFunctionTreeNodes.Add(meterFunctionTreeNode);
        }

        public void Add(MeterObjectValue mov)
        {
            MeterObjectValues.Add(mov);
        }

        /// <summary>
        /// Walks from the parent upwards and, for each ancestor, checks every top-level node of
        /// tree, first among its descendants and then the node itself by name. If several top-level
        /// nodes match, the last one wins. The walk stops at the first ancestor with a match, and
        /// the method returns null for a root node or when no ancestor matches. Example: for C
        /// under B under A, when tree holds only A, B is not found, so the walk moves to A, which
        /// matches by name and is returned.
        /// </summary>
        public MeterFunctionTreeNode FindFirstExistingParentNode(MeterFunctionTree tree)
        {
            MeterFunctionTreeNode result = null;
            if (ParentMeterFunctionTreeNode == null)
            {
                return null;
            }
            var parentNode = ParentMeterFunctionTreeNode;
            do
            {
                foreach (MeterFunctionTreeNode meterFunctionTreeNode in tree.Nodes)
                {
                    // Find searches only descendants, never the node it is called on, so the else
                    // branch compares the top-level node itself.
                    if (meterFunctionTreeNode.Find(parentNode.Description) != null)
                    {
                        result = meterFunctionTreeNode.Find(parentNode.Description);
                    }
                    else
                    {
                        if (meterFunctionTreeNode.Name == parentNode.Name)
                        {
                            result = meterFunctionTreeNode;
                        }
                    }

                }
                parentNode = parentNode.ParentMeterFunctionTreeNode;
            } while ((result == null) && (parentNode != null));
            return result;
        }

        /// <summary>
        /// Climbs from this node, itself included, until a node's Description equals the
        /// argument's, or stops at the root if none does. It returns a new node with an empty
        /// Description holding that node's children. AddNode re-parents those same child objects to
        /// the new node, so their ParentMeterFunctionTreeNode no longer points into the old tree. A
        /// null argument throws at the loop test. A root node returns null.
        /// </summary>
        public MeterFunctionTreeNode Strip(MeterFunctionTreeNode firstExistingParent)
        {
            if (ParentMeterFunctionTreeNode == null)
            {
                return null;
            }
            var currentMeterFunctionTreeNode = this;

            while ((currentMeterFunctionTreeNode.Description != firstExistingParent.Description) &&
                   (currentMeterFunctionTreeNode.ParentMeterFunctionTreeNode != null))
            {
                currentMeterFunctionTreeNode = currentMeterFunctionTreeNode.ParentMeterFunctionTreeNode;
            }
            var returnMeterFunctionTreeNode = new MeterFunctionTreeNode();
            foreach (var treeNode in currentMeterFunctionTreeNode.Nodes)
            {
                returnMeterFunctionTreeNode.AddNode(treeNode);
            }
            return returnMeterFunctionTreeNode;
        }

        /// <summary>
        /// Checks all direct children first and only then recurses into each child in order, so a
        /// direct child wins over a deeper match. The node itself is never compared. A direct child
        /// whose Description is null makes Equals throw.
        /// </summary>
        public MeterFunctionTreeNode Find(string description)
        {
            MeterFunctionTreeNode result = null;
            foreach (MeterFunctionTreeNode meterFunctionTreeNode in m_MeterFunctionTreeNodes)
            {
                if (meterFunctionTreeNode.Description.Equals(description))
                {
                    result = meterFunctionTreeNode;
                    break;
                }
            }
            if (result == null)
            {
                foreach (MeterFunctionTreeNode meterFunctionTreeNode in m_MeterFunctionTreeNodes)
                {
                    result = meterFunctionTreeNode.Find(description);
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sorts the child list in place and then recurses, so every level ends up ordered.
        /// </summary>
        public void SortAlphabeticalOnDefaultDescription()
        {
            m_MeterFunctionTreeNodes.Sort(SortOnDefaultDescription);
            foreach(var meterFunctionTreeNode in m_MeterFunctionTreeNodes)
            {
                meterFunctionTreeNode.SortAlphabeticalOnDefaultDescription();
            }
        }

        private static int SortOnDefaultDescription(MeterFunctionTreeNode x, MeterFunctionTreeNode y)
        {
            // CaseInsensitiveComparer uses the current culture, and a null Description sorts
            // before any string.
            return new CaseInsensitiveComparer().Compare(x.Description, y.Description);
        }

        /// <summary>
        /// For each value, only the first ProgrammingMode entry with the same Code is compared,
        /// because of the break. Every scheduler with that Code is then compared, but only if the
        /// value is a MeterObjectSchedulerValue. The returned list holds only values rejected by
        /// the format check during an online import, and the status is recomputed even when nothing
        /// changed.
        /// </summary>
        public List<MeterObjectValue> UpdateValues(RepMeterFile repMeterFile, bool isOnlineImport)
        {
            var ret = new List<MeterObjectValue>();

            foreach (var mov in MeterObjectValues)
            {
                foreach (RepMeterObjectValue repMov in repMeterFile.ProgrammingMode)
                {
                    if (mov.Code == repMov.Code)
                    {
                        if (mov.Value != repMov.Value)
                        {
                            UpdateMeterObjectValue(isOnlineImport, mov, repMov, ret);                            
                        }
                        break;
                    }
                }

                // There is no break here, so several schedulers with one code are applied one
                // after another and the last one decides.
                foreach (RepScheduler scheduler in repMeterFile.Schedulers)
                {
                    if (mov.Code != scheduler.Code)
                    {
                        continue;
                    }
                    var meterObjectSchedulerValue = mov as MeterObjectSchedulerValue;
                    if (meterObjectSchedulerValue == null)
                    {
                        continue;
                    }
                    if (meterObjectSchedulerValue.N0.Value != scheduler.N0 ||
                        meterObjectSchedulerValue.N1.Value != scheduler.N1 ||
                        meterObjectSchedulerValue.N2.Value != scheduler.N2 ||
                        meterObjectSchedulerValue.N3.Value != scheduler.N3)
                    {
                        UpdateMeterObjectSchedulerValue(isOnlineImport, meterObjectSchedulerValue, scheduler, ret);                          
                    }
                }
            }

            UpdateStatus();

            return ret;
        }

        /// <summary>
        /// Subclasses such as MeterObjectDateValue set State inside SetValue, so the order matters.
        /// Offline, SetStateRead runs last and the value ends up Read. Online, SetValue runs last
        /// and may leave its own state. A NotSupportedException leaves the value unchanged and does
        /// not add it to the error list.
        /// </summary>
        private static void UpdateMeterObjectValue(bool isOnlineImport, 
            MeterObjectValue meterObjectValue, 
            RepMeterObjectValue storedMeterObjectValue,
            List<MeterObjectValue> meterObjectValuesWithErrors)
        {
            try
            {                
                if (isOnlineImport)
                {
                    if (!meterObjectValue.CanValueBeChanged())
                    {
                        return;
                    }

                    if (IsValueAccordingToFormat(meterObjectValue, storedMeterObjectValue.Value))
                    {
                        meterObjectValue.SetStateRead();
                        meterObjectValue.UpdateSource = TextStatus.import;
                        meterObjectValue.SetValue(storedMeterObjectValue.Value);
                    }
                    else
                    {
                        meterObjectValuesWithErrors.Add(meterObjectValue);
                    }
                }
                else
                {
                    meterObjectValue.SetValue(storedMeterObjectValue.Value);
                    meterObjectValue.SetStateRead();
                }
            }
            catch (NotSupportedException)
            {
                //Not all MeterObjectsValues can be set, 
                //ignore those exceptions
            }
        }

        /// <summary>
        /// The format check uses storedScheduler.Value as a single string, while the value that is
        /// written comes from the four parts N0 to N3.
        /// </summary>
        private static void UpdateMeterObjectSchedulerValue(
            bool isOnlineImport,
            MeterObjectSchedulerValue meterObjectSchedulerValue,
            RepScheduler storedScheduler,
            List<MeterObjectValue> meterObjectValuesWithErrors)
        {
            try
            {
                if (isOnlineImport)
                {
                    if (!meterObjectSchedulerValue.CanValueBeChanged())
                    {
                        return;
                    }

                    if (IsValueAccordingToFormat(meterObjectSchedulerValue, storedScheduler.Value))
                    {
                        meterObjectSchedulerValue.SetStateRead();
                        meterObjectSchedulerValue.UpdateSource = TextStatus.import;
                        meterObjectSchedulerValue.SetValue(
                        storedScheduler.N0,
                        storedScheduler.N1,
                        storedScheduler.N2,
                        storedScheduler.N3);
                    }
                    else
                    {
                        meterObjectValuesWithErrors.Add(meterObjectSchedulerValue);
                    }               
                }
                else
                {
                    meterObjectSchedulerValue.SetValue(
                        storedScheduler.N0, 
                        storedScheduler.N1, 
                        storedScheduler.N2, 
                        storedScheduler.N3);
                    meterObjectSchedulerValue.SetStateRead();
                }
            }
            catch (NotSupportedException)
            {
                //Not all MeterObjectsValues can be set, 
                //ignore those exceptions
            }
        }

        /// <summary>
        /// Only integer and fixed-point values are checked against their format; every other type
        /// passes.
        /// </summary>
        private static bool IsValueAccordingToFormat(MeterObjectValue meterObjectValue, string valueToVerify)
        {
            if (meterObjectValue is MeterObjectIntegerValue || meterObjectValue is MeterObjectFixedPointValue)
            {
                return FormatInfoValidator.ValidateValue(valueToVerify, meterObjectValue.Format, meterObjectValue.FormatInfo);
            }
            return true;
        }

        /// <summary>
        /// Values whose ObjectType is null are ignored. The status starts as Default, becomes Read
        /// if all the remaining values are Read (also when there are none), and any pending write
        /// state then overrides that with Changed. Example: Read and Changed gives Changed; Read
        /// and Default gives Default.
        /// </summary>
        public void UpdateStatus()
        {
            var valueMeterObjectValues = MeterObjectValues.Where(x => x.ObjectType != null).ToList();

            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;

            MeterFunctionTreeNodeStatus =
                valueMeterObjectValues.All(x => x.State == UTEnums.MeterObjectValueStates.Read) ?
                MeterFunctionTreeNodeStatus.Read : MeterFunctionTreeNodeStatus;

            MeterFunctionTreeNodeStatus =
                valueMeterObjectValues.Any(x => x.State == UTEnums.MeterObjectValueStates.WaitingToBeWrittenToMeter
                    || x.State == UTEnums.MeterObjectValueStates.Changed
                    || x.State == UTEnums.MeterObjectValueStates.ToBeWritten
                    || x.State == UTEnums.MeterObjectValueStates.Writing) ?
                MeterFunctionTreeNodeStatus.Changed : MeterFunctionTreeNodeStatus;
        }
    }
}
