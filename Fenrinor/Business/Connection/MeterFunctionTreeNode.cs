/*
 * Builds a tree of function nodes that hold child nodes, meter object values or both, and carry
 * the status used to colour them. Children are attached through AddNode or Add. Reading Nodes
 * re-points every child's parent link at the node being read, so links stay current even after the
 * list is replaced. FindFirstExistingParentNode, Strip and Find match nodes by description so that
 * a branch of one tree can be located in another tree. UpdateValues copies stored meter-file
 * values into this node's values, collects those whose imported text fails the format check, and
 * then recomputes the node's status from the value states.
 */
using System;
using System.Collections.Generic;
using Fenrinor.Business.Reports.DataModel;

namespace Fenrinor.Business.Connection
{
    public class MeterFunctionTreeNode
    {
        /// <summary>
        /// Set by AddNode and refreshed on each read of Nodes; it stays null for a root, and for a
        /// node attached only through Add until its parent's Nodes getter runs.
        /// </summary>
        public MeterFunctionTreeNode ParentMeterFunctionTreeNode { get; private set; }

        private string m_Translation;

        public string Translation
        {
            // Falls back to Description while no translation is set, so assigning null restores
            // the fallback.
            get => m_Translation ?? Description;
            set => m_Translation = value;
        }

        /// <summary>
        /// True only for nodes built from a value list, and fixed at construction;
        /// Add(MeterFunctionTreeNode) throws on such nodes.
        /// </summary>
        readonly bool m_HasMov;
        private  List<MeterObjectValue> m_MovList = new List<MeterObjectValue>();
        private List<MeterFunctionTreeNode> m_MfList= new List<MeterFunctionTreeNode>();



        public MeterFunctionTreeNode(List<MeterObjectValue> movList)
        {
            // The caller's list is kept by reference, so the caller's later changes to it show up
            // in this node.
            m_MovList = movList;
            m_HasMov = true;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        public MeterFunctionTreeNode(List<MeterFunctionTreeNode> mfList)
        {
            m_MfList = mfList;
            m_HasMov = false;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        public MeterFunctionTreeNode()
        {
            Description = "";
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }

        public MeterFunctionTreeNode(MeterDatabase.Business.MeterFunction function)
        {
            Description = function.DefaultDescription;
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;
        }
        /// <summary>
        /// Unlike Add, this does not check m_HasMov, and it links the parent at once instead of
        /// waiting for the next read of Nodes.
        /// </summary>
        public void AddNode(MeterFunctionTreeNode node)
        {
            Nodes.Add(node);
            node.ParentMeterFunctionTreeNode = this;
        }

        public string Description { get; set; }
        /// <summary>
        /// An alias of Description, so the Name comparison in FindFirstExistingParentNode is a
        /// description comparison.
        /// </summary>
        public string Name {
            get => Description;
            set => Description = value;
        }

        public List<MeterObjectValue> MeterObjectValues
        {
            get => m_MovList;
            set => m_MovList = value;
        }

        public List<MeterFunctionTreeNode> Nodes
        {
            get 
            {
                // Every read walks all children to restore their parent links, which also repairs
                // links for nodes added through Add or the setter.
                foreach (var item in m_MfList)
                {
                    item.ParentMeterFunctionTreeNode = this;
                }
                return m_MfList; 
            }
            set => m_MfList = value;
        }

        public MeterFunctionTreeNodeStatus MeterFunctionTreeNodeStatus { get; set; }

        #region Functions adding Mf & Mov & updating tree

        /// <summary>
        /// Appends without setting the parent link; the next read of Nodes supplies it.
        /// </summary>
        public void Add(MeterFunctionTreeNode mf)
        {
            if (m_HasMov)
            {
                throw new ArgumentException("A MeterFunction can not be added to a MeterFunction that already contains MeterObjectValues");
            }

            m_MfList.Add(mf);
        }

        public void Add(MeterObjectValue mov)
        {
            m_MovList.Add(mov);
        }

        /// <summary>
        /// Walks up from the parent. At each ancestor it scans every top-level node of the tree for
        /// a descendant with the ancestor's description, or for a top-level node whose name equals
        /// it. A later top-level hit replaces an earlier one, and the walk stops at the first
        /// ancestor with any hit. Example: with ancestors B then A, and only A at the tree's top
        /// level, B finds nothing and A returns that top-level node. The result is null for a root
        /// or when no ancestor matches.
        /// </summary>
        public MeterFunctionTreeNode FindFirstExistingParentNode(MeterFunctionTree tree)
        {
            MeterFunctionTreeNode backupFunction = null;
            if (ParentMeterFunctionTreeNode != null)
            {
                var p = ParentMeterFunctionTreeNode;
                do
                {
                    foreach (MeterFunctionTreeNode node in tree.Nodes)
                    {
                        if (node.Find(p.Description) != null)
                        {
                            backupFunction = node.Find(p.Description);
                        }
                        else if (node.Name == p.Name)
                        {
                            backupFunction = node;
                        }
                    }

                    p = p.ParentMeterFunctionTreeNode;
                } while (backupFunction == null && p != null);
            }

            return backupFunction;
        }
        
        /// <summary>
        /// Climbs to the first node, this one included, whose description equals
        /// firstExistingParent's, stopping at the root if none matches. It returns a new node with
        /// an empty description holding that node's children. The children stay in the original
        /// list as well, and because reading either node's Nodes re-points their parent links, the
        /// links follow whichever list was read last. Returns null for a root.
        /// </summary>
        public MeterFunctionTreeNode Strip(MeterFunctionTreeNode firstExistingParent)
        {
            MeterFunctionTreeNode strippedFunctionNode = null;
            if (ParentMeterFunctionTreeNode != null)
            {
                var p = this;
                while (p.Description != firstExistingParent.Description && p.ParentMeterFunctionTreeNode != null)
                {
                    p = p.ParentMeterFunctionTreeNode;
                }

                strippedFunctionNode = new MeterFunctionTreeNode();
                foreach (MeterFunctionTreeNode node in p.Nodes)
                {
                    strippedFunctionNode.AddNode(node);
                }
            }

            return strippedFunctionNode;
        }

        /// <summary>
        /// Checks all direct children for an exact, case-sensitive match before recursing depth
        /// first into each child in order, so a direct child wins over a deeper namesake. The node
        /// itself is never compared.
        /// </summary>
        public MeterFunctionTreeNode Find(string description)
        {
            MeterFunctionTreeNode function = null;

            foreach (MeterFunctionTreeNode mff in m_MfList)
            {
                if (mff.Description.Equals(description))
                {
                    function = mff;
                    break;
                }
            }

            if (function == null)
            {
                foreach (MeterFunctionTreeNode mff in m_MfList)
                {
                    function = mff.Find(description);
                    if (function != null)
                        break;
                }
            }

            return function;
        }
        
        /// <summary>
        /// Sorts in place by Description, not by Translation, then recurses so that every level
        /// below is sorted too.
        /// </summary>
        public void SortAlphabeticalOnDefaultDescription()
        {
            m_MfList.Sort(SortOnDefaultDescription);
            foreach (MeterFunctionTreeNode mff in m_MfList)
            {
                mff.SortAlphabeticalOnDefaultDescription();
            }
        }

        static int SortOnDefaultDescription(MeterFunctionTreeNode x, MeterFunctionTreeNode y)
        {
            // The comparer ignores case according to the current thread culture.
            return new System.Collections.CaseInsensitiveComparer().Compare(x.Description, y.Description);
        }
        
        /// <summary>
        /// For each own value, only the first programming-mode entry with the same code is used,
        /// and only when its text differs. Every scheduler entry with that code is then checked,
        /// skipping values that are not scheduler values and entries whose four parts already
        /// match. Child nodes are not visited. Returns the values that failed the format check
        /// during an online import; the list is empty when none failed.
        /// </summary>
        public List<MeterObjectValue> UpdateValues(RepMeterFile repMeterFile, bool isOnlineImport)
        {
            var meterObjectValuesWithErrors = new List<MeterObjectValue>();
            foreach (var meterObjectValue in MeterObjectValues)
            {
                #region Meterobjectvalue update
                foreach (var storedMeterObjectValue in repMeterFile.ProgrammingMode)
                {
                    if (meterObjectValue.Code != storedMeterObjectValue.Code)
                    {
                        continue;
                    }
                    // An equal value ends the search without touching its state, so an unchanged
                    // value keeps whatever state it had.
                    if (meterObjectValue.Value == storedMeterObjectValue.Value)
                    {
                        break;
                    }
                    UpdateMeterObjectValue(isOnlineImport, meterObjectValue, storedMeterObjectValue, meterObjectValuesWithErrors);
                    break;
                }
                #endregion
                #region Scheduler update
                // This loop does not stop at a match, so each differing scheduler entry with the
                // code is applied in turn and the last one decides the value.
                foreach (var storedScheduler in repMeterFile.Schedulers)
                {
                    if (meterObjectValue.Code != storedScheduler.Code)
                    {
                        continue;
                    }

                    var meterObjectSchedulerValue = meterObjectValue as MeterObjectSchedulerValue;
                    if (meterObjectSchedulerValue == null)
                    {
                        continue;
                    }
                    if (meterObjectSchedulerValue.N0.Value == storedScheduler.N0 &&
                        meterObjectSchedulerValue.N1.Value == storedScheduler.N1 &&
                        meterObjectSchedulerValue.N2.Value == storedScheduler.N2 &&
                        meterObjectSchedulerValue.N3.Value == storedScheduler.N3)
                    {
                        continue;
                    }
                    UpdateMeterObjectSchedulerValue(isOnlineImport, meterObjectSchedulerValue, storedScheduler, meterObjectValuesWithErrors);
                }
                #endregion
            }
            // Only this node's status is recomputed; parents and children keep theirs.
            UpdateStatus();

            return meterObjectValuesWithErrors;
        }

        /// <summary>
        /// On an online import, values that cannot be changed are skipped, values that pass the
        /// format check are imported, and the rest go to the error list unchanged. Otherwise the
        /// text is applied without a check. SetStateRead runs before SetValue online but after it
        /// offline; for a MeterObjectDateValue, whose SetValue sets State itself, that order
        /// decides the final state. A NotSupportedException is swallowed, leaving the value as far
        /// as it got.
        /// </summary>
        static void UpdateMeterObjectValue(bool isOnlineImport, MeterObjectValue meterObjectValue, RepMeterObjectValue storedMeterObjectValue, List<MeterObjectValue> meterObjectValuesWithErrors)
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
                        meterObjectValue.UpdateSource = Infra.TextStatus.import;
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
            }
        }


        /// <summary>
        /// The format check uses the stored scheduler's Value text, while the four parts N0 to N3
        /// are what is written.
        /// </summary>
        static void UpdateMeterObjectSchedulerValue(bool isOnlineImport, MeterObjectSchedulerValue meterObjectSchedulerValue, RepScheduler storedScheduler, List<MeterObjectValue> meterObjectValuesWithErrors)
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
                        meterObjectSchedulerValue.UpdateSource = Infra.TextStatus.import;
                        meterObjectSchedulerValue.SetValue(storedScheduler.N0, storedScheduler.N1, storedScheduler.N2, storedScheduler.N3);
                    }
                    else
                    {
                        meterObjectValuesWithErrors.Add(meterObjectSchedulerValue);
                    }
                }
                else
                {
                    meterObjectSchedulerValue.SetValue(storedScheduler.N0, storedScheduler.N1, storedScheduler.N2, storedScheduler.N3);
                    meterObjectSchedulerValue.SetStateRead();
                }
            }
            catch (NotSupportedException)
            {
            }
        }
        
        /// <summary>
        /// Only instances of the integer and fixed-point types are checked; every other type
        /// passes, so only those kinds can reach the error list.
        /// </summary>
        private static bool IsValueAccordingToFormat(MeterObjectValue meterObjectValue, string valueToVerify)
        {
            if (meterObjectValue is MeterObjectIntegerValue || meterObjectValue is MeterObjectFixedPointValue)
            {
                return Infra.MeterObjectFormat.FormatInfoValidator.ValidateValue(valueToVerify, meterObjectValue.Format, meterObjectValue.FormatInfo);
            }

            return true;
        }

        /// <summary>
        /// Updates the status for the mf dependent from the status of the movs, recursively, to save on
        /// iterations over the meterfunctiontree while importing
        /// </summary>
        public void UpdateStatus()
        {
            // Changed outranks Read, so the scan stops at the first pre-write or validation state,
            // while a read value keeps the scan going. Example: Read, Default, PreWrite gives
            // Changed; Read, Default gives Read; an empty list leaves Default.
            MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Default;

            foreach (var mov in MeterObjectValues)
            {
                if (mov.State == Infra.UTEnums.MeterObjectValueStates.PreWrite
                    || mov.State == Infra.UTEnums.MeterObjectValueStates.AskForValidation
                    || mov.State == Infra.UTEnums.MeterObjectValueStates.AskForValidationDone
                    || mov.State == Infra.UTEnums.MeterObjectValueStates.AskForValidationFailed)
                {
                    MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Changed;
                    return;
                }
                if (mov.State == Infra.UTEnums.MeterObjectValueStates.Read)
                {
                    MeterFunctionTreeNodeStatus = MeterFunctionTreeNodeStatus.Read;
                }
            }
        }
        #endregion
    }
}
