/*
 * Shows a meter function tree as expanded groups of toggle buttons and reports which button the
 * user picks. Assigning MeterFunctionTree rebuilds the groups: each top-level node becomes a
 * group, and each child that holds values, or a childless top-level node that holds values,
 * becomes a button whose Tag carries its MeterObjectValue list. Clicking a button raises
 * MeterFunctionClicked or UserSelectedParametersClicked with that list and stores the button in
 * m_SelectedMenuButton, which SetValues reads for imports limited to the current menu.
 * UpdateMeterFunctionTree and SetValues refresh node status or values, then find buttons again by
 * caption to swap their status image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared.Business.Connection;
using Shared.Business.Reports;
using Shared.Infra;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;

namespace Fenrinor.UI.UserControls
{
    /// <summary>
    /// Signature of MeterFunctionClicked; receives the Tag list of the clicked function button.
    /// </summary>
    public delegate void OnMeterFunctionClickedHandler(List<MeterObjectValue> meterObjectValues);

    /// <summary>
    /// Signature of UserSelectedParametersClicked; receives the list last stored by
    /// AddOrUpdateUserParameterList.
    /// </summary>
    public delegate void OnUserSelectedParametersClickedHandler(List<MeterObjectValue> meterObjectValues);

    public partial class FunctionGroupControl : UserControl
    {
        /// <summary>
        /// Lets UpdateMeterFunctionImage call itself again on the UI thread through Invoke.
        /// </summary>
        private delegate void UpdateMeterFunctionImageCallBack(MeterFunctionTreeNode mfNode, RadToggleButtonElement rbe);

        public event OnMeterFunctionClickedHandler MeterFunctionClicked;
        public event OnUserSelectedParametersClickedHandler UserSelectedParametersClicked;

        /// <summary>
        /// Button last clicked or switched on by SetToggleState, null until then; ClearToggleState
        /// turns it off before another takes its place, and SetValues compares its caption.
        /// </summary>
        private RadToggleButtonElement m_SelectedMenuButton;
        private MeterFunctionTree m_MeterFunctionTree;

        /// <summary>
        /// True from construction until the first single-readout button is drawn; that one button
        /// is left off, while each later one is switched on.
        /// </summary>
        private bool m_IsStartup;

        public FunctionGroupControl()
        {
            m_IsStartup = true;
            InitializeComponent();
        }

        /// <summary>
        /// Assigning a non-null tree removes the drawn function groups, keeps the user-parameter
        /// group and draws the new tree; assigning null stores null and leaves the current buttons
        /// in place.
        /// </summary>
        public MeterFunctionTree MeterFunctionTree
        {
            get { return m_MeterFunctionTree; }
            set
            {
                m_MeterFunctionTree = value;
                if (value == null) return;
                DrawMfTree();
                functionTree.Invalidate();
            }
        }

        /// <summary>
        /// Recomputes each function node's status and refreshes the image of each button whose
        /// trimmed caption equals the node's Translation; the trim strips the leading space that
        /// DrawChildMfNode puts in captions.
        /// </summary>
        public void UpdateMeterFunctionTree()
        {
            foreach (MeterFunctionTreeNode mfParentNode in MeterFunctionTree.Nodes)
            {
                foreach (MeterFunctionTreeNode mfChildNode in FunctionNodes(mfParentNode))
                {
                    mfChildNode.UpdateStatus();
                    foreach (RadItem fItem in functionTree.Items)
                    {
                        // The direct cast holds because DrawMfNode and
                        // AddOrUpdateUserParameterList add only group elements to functionTree.
                        foreach (RadItem pItem in ((RadPanelBarGroupElement)fItem).Items)
                        {
                            if (pItem is RadToggleButtonElement)
                            {
                                var rbe = pItem as RadToggleButtonElement;
                                // Buttons are found by caption, not by node, so every button with
                                // a matching caption, in any group, gets this node's image.
                                if (rbe.Text.Trim() == mfChildNode.Translation)
                                {
                                    UpdateMeterFunctionImage(mfChildNode, rbe);
                                }
                            }
                        }
                    }
                }
            }
            functionTree.Invalidate();
        }

        /// <summary>
        /// Only function nodes with a button are updated. With isImportForCurrentMenu a button must already
        /// be selected, and only nodes whose caption matches it are updated. Values are returned in
        /// tree order.
        /// </summary>
        public List<MeterObjectValue> SetValues(RepMeterFile repMeterFile, bool isImportForCurrentMenu, bool isOnlineImport)
        {
            var meterObjectValues = new List<MeterObjectValue>();
            foreach (MeterFunctionTreeNode p in MeterFunctionTree.Nodes)
            {
                // FunctionNodes also yields nodes without values, which have no button;
                // UpdateValues still runs for them and the image search finds nothing. A parent
                // with children has only its children updated, not its own values.
                foreach (MeterFunctionTreeNode c in FunctionNodes(p))
                {
                    if (isImportForCurrentMenu)
                    {
                        // Example: if the selected button's caption is " X", only nodes whose
                        // Translation is exactly "X" are imported; if the user-parameter button
                        // was clicked last, its caption is compared instead.
                        if (c.Translation == m_SelectedMenuButton.Text.Trim())
                        {
                            meterObjectValues.AddRange(UpdateMeterFunctionTreeNode(repMeterFile, isOnlineImport, c));
                        }
                    }
                    else
                    {
                        meterObjectValues.AddRange(UpdateMeterFunctionTreeNode(repMeterFile, isOnlineImport, c));
                    }
                }
            }
            functionTree.Invalidate();
            return meterObjectValues;
        }

        /// <summary>
        /// The nodes that have a button: the children of a group, or a top-level function without children (DrawMfNode).
        /// </summary>
        private static List<MeterFunctionTreeNode> FunctionNodes(MeterFunctionTreeNode node)
        {
            // A leaf is wrapped in a fresh one-element list, so a childless top-level node counts
            // as its own function.
            return node.Nodes.Count > 0 ? node.Nodes : new List<MeterFunctionTreeNode> { node };
        }

        public void AddOrUpdateUserParameterList(List<MeterObjectValue> movs)
        {
            string categoryName = "UserSelectedParameters";
            // The group is identified by Name alone; DrawMfTree keeps any item with this name when
            // it redraws.
            var paramGroups = functionTree.Items.OfType<RadPanelBarGroupElement>().Where(i => i.Name == categoryName).ToList();
            // Zero groups: build one; one: swap the list on its button; more: remove them all and
            // recurse. Example: with two such groups, both are removed and the recursive call
            // finds zero and builds a single group holding movs.
            switch (paramGroups.Count)
            {
                case 0:
                    var rpge = new RadPanelBarGroupElement
                    {
                        Name = categoryName,
                        Caption = TextFunctionGroupControl.UserSelectedParameters,
                        EnableHostControlMode = true,
                        FitToSizeMode = RadFitToSizeMode.FitToParentContent,
                        AutoSize = true,
                        AutoSizeMode = RadAutoSizeMode.WrapAroundChildren,
                        Expanded = true,
                        ContentPanel =
                        {
                            Padding = new Padding(5, 5, 5, 5),
                            AutoSize = false,
                            AutoSizeMode = AutoSizeMode.GrowAndShrink,
                            AutoScroll = true
                        }
                    };
                    var rbe = new RadToggleButtonElement
                    {
                        Name = "Not important",
                        DisplayStyle = DisplayStyle.ImageAndText,
                        Text = TextFunctionGroupControl.ReadWriteSelectedParameters,
                        TextAlignment = ContentAlignment.MiddleLeft,
                        Image = new Bitmap(Path.Combine("Images", "default.png")),
                        ImageAlignment = ContentAlignment.MiddleLeft,
                        TextImageRelation = TextImageRelation.ImageBeforeText,
                        Tag = movs,
                        Padding = new Padding(0, 3, 0, 3),
                        ShowBorder = false,
                        FitToSizeMode = RadFitToSizeMode.FitToParentContent
                    };

                    rbe.Click += UserSelectedParameters_Click;
                    rpge.Items.Add(rbe);
                    // Appended after the existing groups; a later DrawMfTree keeps this group and
                    // adds the new function groups after it.
                    functionTree.Items.Add(rpge);
                    break;
                case 1:
                    // Only the Tag changes, so the next click passes the new list while caption
                    // and image stay as they were; this reads the first item, which case 0 creates
                    // as the group's only button.
                    paramGroups.First().Items.First().Tag = movs;
                    break;
                default:
                    foreach (var panelBarGroupElement in paramGroups)
                    {
                        functionTree.Items.Remove(panelBarGroupElement);
                    }
                    AddOrUpdateUserParameterList(movs);
                    break;
            }
        }

        private List<MeterObjectValue> UpdateMeterFunctionTreeNode(RepMeterFile repMeterFile, bool isOnlineImport, MeterFunctionTreeNode mfChildNode)
        {
            // The node fills its values from the file and returns them; its status is then shown
            // on each button whose trimmed caption matches its Translation.
            List<MeterObjectValue> movs = mfChildNode.UpdateValues(repMeterFile, isOnlineImport);
            foreach (var radItem in functionTree.Items)
            {
                var rpge = radItem as RadPanelBarGroupElement;
                // Items that are not groups are skipped here rather than cast.
                if (rpge == null) continue;
                foreach (var item in rpge.Items)
                {
                    var rbe = item as RadToggleButtonElement;
                    if (rbe != null && rbe.Text.Trim() == mfChildNode.Translation)
                    {
                        UpdateMeterFunctionImage(mfChildNode, rbe);
                    }
                }
            }
            return movs;
        }

        private void DrawMfTree()
        {
            // ToList snapshots the items so they can be removed from the collection being
            // enumerated; the user-parameter group survives the redraw.
            foreach (var removedItem in functionTree.Items.Where(i => i.Name != "UserSelectedParameters").ToList())
            {
                functionTree.Items.Remove(removedItem);
            }
            // Reached only from the MeterFunctionTree setter after its null check.
            foreach (MeterFunctionTreeNode mfn in m_MeterFunctionTree.Nodes)
            {
                DrawMfNode(mfn, functionTree);
            }
        }

        private void DrawMfNode(MeterFunctionTreeNode node, RadPanelBar panel)
        {
            // One expanded group per top-level node, captioned with its Translation and added to
            // the panel before its buttons exist.
            var rpge = new RadPanelBarGroupElement
            {
                Caption = node.Translation,
                EnableHostControlMode = true,
                FitToSizeMode = RadFitToSizeMode.FitToParentContent,
                AutoSize = true,
                AutoSizeMode = RadAutoSizeMode.WrapAroundChildren,
                Expanded = true,
                ContentPanel =
                {
                    Padding = new Padding(5, 5, 5, 5),
                    AutoSize = false,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    AutoScroll = true
                }
            };
            panel.Items.Add(rpge);
            // A node without children gets a button for its own values (none: an empty group).
            if (node.Nodes.Count <= 0) { DrawChildMfNode(node, rpge); return; }

            // Children without values get no button, so a group can end up empty.
            foreach (MeterFunctionTreeNode mfNode in node.Nodes)
            {
                DrawChildMfNode(mfNode, rpge);
            }
            // Reached only for a node with children, so the whole panel switches from the
            // designer's Office2007Silver theme only once such a node has been drawn.
            panel.ThemeName = "FunctionGroupControl";
        }

        private void DrawChildMfNode(MeterFunctionTreeNode mfNode, RadPanelBarGroupElement rpge)
        {
            // A node without values gets no button and so never matches a caption lookup.
            if (mfNode.MeterObjectValues.Count <= 0) return;

            // Text carries one leading space, which each lookup trims before comparing; Tag
            // carries the values list that rbe_Click hands to MeterFunctionClicked.
            var rbe = new RadToggleButtonElement
            {
                Name = mfNode.Name,
                DisplayStyle = DisplayStyle.ImageAndText,
                Text = string.Format(" {0}", mfNode.Translation),
                TextAlignment = ContentAlignment.MiddleLeft,
                Image = new Bitmap(Path.Combine("Images", "default.png")),
                ImageAlignment = ContentAlignment.MiddleLeft,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                Tag = mfNode.MeterObjectValues,
                Padding = new Padding(0, 3, 0, 3),
                ShowBorder = false,
                FitToSizeMode = RadFitToSizeMode.FitToParentContent
            };

            rbe.Click += rbe_Click;
            // A node holding exactly one MeterObjectDataReadout is switched on, except the first
            // such node drawn since construction. Example: first draw with readout nodes A then B
            // leaves A off and B on; a later redraw switches A on, then B, leaving B selected.
            if (mfNode.MeterObjectValues.Count == 1 && (mfNode.MeterObjectValues[0] is MeterObjectDataReadout))
            {
                if (m_IsStartup)
                {
                    m_IsStartup = false;
                }
                else
                {
                    SetToggleState(rbe);
                }
                rpge.Expanded = true;
            }
            
            rpge.Items.Add(rbe);
            // Replaces the default bitmap given above with the image for the node's current
            // status.
            UpdateMeterFunctionImage(mfNode, rbe);
            rbe.StretchHorizontally = true;
        }

        private void UpdateMeterFunctionImage(MeterFunctionTreeNode mfNode, RadToggleButtonElement rbe)
        {
            // Button changes must run on the thread that owns functionTree; from any other thread
            // the call is re-sent through Invoke, which waits until the UI thread has run it.
            if (functionTree.InvokeRequired)
            {
                var d = new UpdateMeterFunctionImageCallBack(UpdateMeterFunctionImage);
                Invoke(d, new object[] { mfNode, rbe });
            }
            else
            {
                // Images come from an Images folder resolved against the current directory, with a
                // new Bitmap on each call; a status other than the three handled ones throws.
                switch (mfNode.MeterFunctionTreeNodeStatus)
                {
                    case MeterFunctionTreeNodeStatus.Empty:
                        rbe.Image = new Bitmap(Path.Combine("Images", "default.png"));
                        break;
                    case MeterFunctionTreeNodeStatus.Downloaded:
                        rbe.Image = new Bitmap(Path.Combine("Images", "read.png"));
                        break;
                    case MeterFunctionTreeNodeStatus.Changed:
                        rbe.Image = new Bitmap(Path.Combine("Images", "changed.png"));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void ClearToggleState()
        {
            // Nothing to switch off before the first selection.
            if (m_SelectedMenuButton != null)
            {
                m_SelectedMenuButton.ToggleState = ToggleState.Off;
            }
        }

        private void SetToggleState(RadToggleButtonElement rbe)
        {
            ClearToggleState();
            m_SelectedMenuButton = rbe;
            rbe.ToggleState = ToggleState.On;
        }
        
        /// <summary>
        /// Switches off the previous button and records this one; the clicked button's own toggle
        /// state is not set here.
        /// </summary>
        private void rbe_Click(object sender, EventArgs e)
        {
            var rbe = sender as RadToggleButtonElement;
            ClearToggleState();
            m_SelectedMenuButton = rbe;
            var mfns = rbe.Tag as List<MeterObjectValue>;
            OnMeterFunctionClicked(mfns);
        }

        /// <summary>
        /// Same bookkeeping as rbe_Click, so this button becomes the current menu for SetValues,
        /// but its list goes to UserSelectedParametersClicked.
        /// </summary>
        private void UserSelectedParameters_Click(object sender, EventArgs e)
        {
            var rbe = sender as RadToggleButtonElement;
            ClearToggleState();
            m_SelectedMenuButton = rbe;
            var meterObjectValues = rbe.Tag as List<MeterObjectValue>;
            OnUserSelectedParametersClicked(meterObjectValues);
        }

        private void OnMeterFunctionClicked(List<MeterObjectValue> meterObjectValues)
        {
            // Does nothing when no handler is attached.
            MeterFunctionClicked?.Invoke(meterObjectValues);
        }

        private void OnUserSelectedParametersClicked(List<MeterObjectValue> meterObjectValues)
        {
            UserSelectedParametersClicked?.Invoke(meterObjectValues);
        }
    }
}
