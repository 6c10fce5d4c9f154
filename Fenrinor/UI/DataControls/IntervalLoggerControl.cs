/*
 * A data-control panel for reading and resetting a meter's interval log, showing the read archive
 * in a Telerik grid. The constructor binds the panel to one archive value and a session, seeds a
 * 24-hour interval, and subscribes to the archive's read, write and error events. The Read and
 * Reset buttons push the chosen block size and dates into the archive, start a session read or
 * write, and disable the UI. The matching event handlers may arrive off the UI thread, so grid and
 * label helpers re-post themselves through BeginInvoke before refilling the grid or showing a
 * message and re-enabling the UI.
 */
namespace Fenrinor.UI.DataControls
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Telerik.WinControls.UI;

    using Fenrinor.Business;
    using Shared.Business.Connection;
    using Fenrinor.Business.MeterSession;
    using Shared.Connection;
    using Shared.Infra;
    using Shared.MeterDatabase.Collections;
    using Fenrinor.UI.UserControls;

    public partial class IntervalLoggerControl : DataControl
    {
        #region Delegates

        /// <summary>
        /// Parameterless delegate used by ClearGrid, FillGrid and StopProgressBar to re-post
        /// themselves onto the UI thread.
        /// </summary>
        private delegate void Callback();

        private delegate void CallbackBool(bool boeie);

        /// <summary>
        /// Matches SetLabel and the two SetLabelByResource methods so they can re-post themselves
        /// through BeginInvoke.
        /// </summary>
        private delegate void CallbackStringBool(string text, bool error);

        #endregion

        #region Properties

        /// <summary>
        /// The archive this panel reads and resets; null when the first list item is not a
        /// MeterObjectArchiveValue, in which case every handler that touches it either checks for
        /// null or is unreachable because EnableUI keeps both buttons disabled.
        /// </summary>
        private MeterObjectArchiveValue MeterObjectArchiveValue { get; set; }
        private MeterSession MeterSession { get; set; }
        /// <summary>
        /// True from the moment a reset is confirmed until ValueWritten arrives; while set,
        /// meterObjectValue_ReadError ignores errors so the write outcome is reported only by
        /// ValueWritten.
        /// </summary>
        private bool IsWriting { get; set; }
        private bool UseIntervalSelection { get; set; }
        /// <summary>
        /// Set by EnableControl when the host disables the panel, so EnableUI hides the action
        /// label and progress bar instead of showing them as busy.
        /// </summary>
        private bool IgnoreProgressBar { get; set; }

        #endregion

        #region Constructors and Destructors
        public IntervalLoggerControl(IList<MeterObjectValue> movList, MeterSession meterSession)
            : this(movList, meterSession, true)
        {
        }

        /// <summary>
        /// useIntervalSelection decides whether both date bounds start checked and whether the
        /// interval panel is shown at all; when false, the read mode ends up as All.
        /// </summary>
        public IntervalLoggerControl(IList<MeterObjectValue> meterObjectValueList, MeterSession meterSession, bool useIntervalSelection)
        {
            this.InitializeComponent();

            this.UseIntervalSelection = useIntervalSelection;
            // Only the first list entry is used; an empty list or a different first type leaves
            // the property null.
            this.MeterObjectArchiveValue = meterObjectValueList.FirstOrDefault() as MeterObjectArchiveValue;
            this.MeterSession = meterSession;
            meterSession.HideActionControlsOnDataControl += this.meterSession_HideStatusControls;

            // The default interval is the 24 hours ending now; setting dtpEnd raises
            // dtpEnd_ValueChanged, which already writes the end date once the property is set.
            this.dtpEnd.Value = DateTime.Now;
            DateTime startDate = this.dtpEnd.Value.AddHours(-24);
            this.dtpStart.Value = startDate;

            if (this.MeterObjectArchiveValue != null)
            {

                this.MeterObjectArchiveValue.StartDateLogger = startDate;
                this.MeterObjectArchiveValue.EndDateLogger = this.dtpEnd.Value;
            }

            // Assigning Checked raises the CheckedChanged handlers only when the value differs
            // from the designer default of unchecked, so the explicit SetReadMode call below is
            // still needed for the false case.
            this.cbStart.Checked = useIntervalSelection;
            this.cbEnd.Checked = useIntervalSelection;
            this.pnlIntervalSelection.Visible = useIntervalSelection;
            // This assignment raises nudBlockSize_ValueChanged when the stored size differs from
            // the designer value 1, which pushes it into the archive and saves the setting again.
            this.nudBlockSize.Value = GlobalSettings.Settings.BlockSize;
            this.toolTip1.SetToolTip(this.nudBlockSize, TextDataControls.txtTooltipBlockSize);

            // The same wheel handler is attached to the grid, its vertical scrollbar and the panel
            // itself, so wheel input anywhere on the panel goes through the custom row scrolling.
            this.radGridView1.MouseWheel += RadGridView1_MouseWheel;
            this.radGridView1.GridElement.VScrollBar.MouseWheel += RadGridView1_MouseWheel;
            this.radGridView1.GridElement.VScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.RadGridView1_Scroll);
            this.radGridView1.VerticalScroll.LargeChange = 12;
            this.radGridView1.VerticalScroll.SmallChange = 12;
            this.radGridView1.GridElement.VScrollBar.LargeChange = 12;
            this.radGridView1.GridElement.VScrollBar.SmallChange = 12;
            this.radGridView1.GridElement.VScrollBar.ShouldHandleMouseInput = true;
            this.MouseWheel += RadGridView1_MouseWheel;

            // Make sure the correct read mode is configured
            this.SetReadMode();

            // Only show grid when data is present
            this.radGridView1.Visible = false;

            // Runs after the read mode is set so that the buttons reflect IsReadable and
            // IsResetable of the bound archive.
            this.EnableUI(true);

            if (this.MeterObjectArchiveValue != null)
            {
                // These events carry the results of MeterSession.Read and Write started by the
                // button handlers; they are only subscribed when an archive exists.
                this.MeterObjectArchiveValue.ValueRead += this.meterObjectValue_ValueRead;
                this.MeterObjectArchiveValue.ValueWritten += this.meterObjectValue_ValueWritten;
                this.MeterObjectArchiveValue.ReadError += this.meterObjectValue_ReadError;
            }

            // The first call applies texts immediately; the LanguageChanged subscription is
            // removed again in Dispose.
            this.Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += this.Translate;
            LocalizationManager.Instance.ReloadTranslations();

            this.dtpStart.Format = DateTimePickerFormat.Custom;
            // Replaces the designer's fixed pattern with the system culture's short date and long
            // time patterns joined by " / ".
            this.dtpStart.CustomFormat = string.Format(
                "{0} / {1}",
                LocalizationManager.Instance.SystemCulture.DateTimeFormat.ShortDatePattern,
                LocalizationManager.Instance.SystemCulture.DateTimeFormat.LongTimePattern);
            this.dtpEnd.Format = DateTimePickerFormat.Custom;
            this.dtpEnd.CustomFormat = string.Format(
                "{0} / {1}",
                LocalizationManager.Instance.SystemCulture.DateTimeFormat.ShortDatePattern,
                LocalizationManager.Instance.SystemCulture.DateTimeFormat.LongTimePattern);

            // Shows any data the archive already holds; with a null archive the data source is
            // null and the grid stays hidden.
            this.FillGrid();
        }

        /// <summary>
        /// Scrolls by roughly a page per wheel notch instead of the grid's default step, keeping 13
        /// rows of overlap.
        /// </summary>
        private void RadGridView1_MouseWheel(object sender, MouseEventArgs e)
        {
            int offset = 0;

            int current = radGridView1.GridElement.VScrollBar.Value;
            int rowsPerPage = radGridView1.GridElement.RowsPerPage;
            int max = radGridView1.RowCount;

            // Example with the scrollbar at row 100, 20 rows per page and 200 rows: a positive
            // delta targets 100 + 20 - 13 = 107, and from row 0 it stays at 0.
            if (e.Delta > 0)
            {
                //next
                offset = current + rowsPerPage;
                offset = Math.Max(0, offset - 13);

                if (current == 0)
                {
                    offset = 0;
                }
            }
            else
            {
                //prev
                offset = current - rowsPerPage;
                // Going the other way, the same example targets 100 - 20 + 13 = 93, capped at the
                // row count; if the current page already reaches the last row, it jumps to row
                // count minus one page, 200 - 20 = 180.
                offset = Math.Min(max, offset + 13);

                if (current + rowsPerPage >= max)
                {
                    offset = max - rowsPerPage;
                }
            }

            this.radGridView1.GridElement.ScrollToRow(offset);

        }

        private void RadGridView1_Scroll(object sender, ScrollEventArgs e)
        {
            // Only writes the old and new scrollbar positions to the console.
            Console.WriteLine($"{e.OldValue}naar positie: {e.NewValue}");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles LanguageChanged and is also called after each grid fill; columns are matched by
        /// UniqueName, which FillGrid set to the generated header text, so headers can be
        /// re-translated repeatedly even after HeaderText has been replaced.
        /// </summary>
        private void Translate(object sender, EventArgs e)
        {
            this.SetControlText(TextDataControls.ResourceManager);

            // Without interval selection the help text is swapped for the variant that does not
            // mention dates.
            if (!this.UseIntervalSelection)
            {
                this.lblHelpText.Text = TextDataControls.lblHelpTextNoInterval;
            }

         
            // Rename the column headers
            if (this.radGridView1?.MasterGridViewTemplate == null)
            {
                return;
            }

            foreach (GridViewDataColumn col in this.radGridView1.MasterGridViewTemplate.Columns)
            {
                switch (col.UniqueName)
                {
                    case "Name":
                        col.HeaderText = TextDataControls.columnName;
                        break;
                    case "Code":
                        col.HeaderText = TextDataControls.columnCode;
                        break;
                    case "Value":
                        col.HeaderText = TextDataControls.columnValue;
                        break;
                    case "Category":
                        col.HeaderText = TextDataControls.columnCategory;
                        break;
                    // Both spellings map to the same header because the generated column names
                    // come from the archive's own data source.
                    case "TimeStamp":
                    case "Timestamp":
                        col.HeaderText = TextDataControls.columnTimeStamp;
                        break;
                    case "VDEW":
                        col.HeaderText = TextDataControls.columnVDEW;
                        break;
                    case "Obis code":
                        col.HeaderText = TextDataControls.columnObisCode;
                        break;
                    case "Old value":
                        col.HeaderText = TextDataControls.columnOldValue;
                        break;
                    case "New value":
                        col.HeaderText = TextDataControls.columnNewValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes grid column widths and lays out the interval panel; called after each fill
        /// and on every resize.
        /// </summary>
        private void UpdateControl()
        {
            // Change some UI elements' visibility, width and position
            if (this.radGridView1?.MasterGridViewTemplate == null)
            {
                return;
            }

            Console.WriteLine(radGridView1.RowCount);
            this.lblHelpText.Visible = this.radGridView1.MasterGridViewTemplate.Rows.Count <= 0;

            // Determine the width per column, in a lame way
            int totalVisibleColumns = this.radGridView1.MasterGridViewTemplate.Columns.Count(c => c.IsVisible);
            // Estimates a scrollbar from about 20 pixels per row against the grid height.
            bool hasScrollbar = radGridView1.Rows.Count*20 >= radGridView1.Height;
            int totalColumnSeperatorWidth = totalVisibleColumns - 1;

            // Subtract the width of the scrollbar when necessary 
            int totalWidth = radGridView1.Width - (hasScrollbar ? 19 : 0) - totalColumnSeperatorWidth;

            foreach (GridViewDataColumn col in this.radGridView1.MasterGridViewTemplate.Columns.Where(c => c.IsVisible))
            {
                // Example: grid width 574, three visible columns and 20 rows gives 400 >= 310, so
                // the 19-pixel scrollbar counts and each column gets (574 - 19 - 2) / 3 = 184;
                // with no visible columns the loop never runs, so the division is never reached.
                int width = totalWidth / totalVisibleColumns;
                col.MinWidth = width < 0 ? 0 : width;
            }

            // Determine the width of the start/end labels
            int padding = 4;
            // With the designer sizes (panel 447, check boxes 15 each, labels 39 and 80, padding
            // 4) this is 447 - 169 = 278, split into 139 pixels per picker.
            int leftSpace = this.pnlIntervalSelection.Width - (5 * padding + this.cbStart.Width + this.cbEnd.Width + this.lblStart.Width + this.lblEnd.Width);

            // When the labels already fill the panel, the pickers are shrunk to one pixel rather
            // than given a zero or negative width.
            if (leftSpace <= 0)
            {
                leftSpace = 1;
            }
            else
            {
                leftSpace /= 2;
            }

            this.dtpStart.Width = leftSpace;
            this.dtpEnd.Width = leftSpace;

            // Positions are chained left to right, so each control's Left depends on the width
            // just assigned to the one before it.
            this.cbStart.Left = padding;
            this.lblStart.Left = this.cbStart.Left + this.cbStart.Width;
            this.dtpStart.Left = this.lblStart.Left + this.lblStart.Width + padding;

            this.cbEnd.Left = this.dtpStart.Left + this.dtpStart.Width + padding;
            this.lblEnd.Left = this.cbEnd.Left + this.cbEnd.Width;
            this.dtpEnd.Left = this.lblEnd.Left + this.lblEnd.Width + padding;
        }

        /// <summary>
        /// Reports the outcome of a reset started by btnReset_Click; the grid and archive are
        /// emptied whatever the result.
        /// </summary>
        private void meterObjectValue_ValueWritten(bool success)
        {
            // Clear visible data
            this.ClearGrid();

            this.MeterObjectArchiveValue.Clear();

            if (success)
            {
                this.SetLabelByResourceText("txtResetSuccess", false);
            }
            else if (!string.IsNullOrEmpty(this.MeterObjectArchiveValue.ErrorMessage))
            {
                this.SetLabel(this.MeterObjectArchiveValue.ErrorMessage, true);
            }
            else
            {
                this.SetLabelByResourceText("txtResetFailure", true);
            }

            // Clearing the flag re-enables read error reporting for later reads.
            this.IsWriting = false;
            this.EnableUI(true);
        }

        /// <summary>
        /// Unbinds the data source and removes all columns so the next fill regenerates columns
        /// from scratch, then hides the grid until FillGrid shows it again.
        /// </summary>
        private void ClearGrid()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Callback(this.ClearGrid));
                return;
            }


            if (this.radGridView1?.MasterGridViewTemplate == null)
            {
                return;
            }

            // Unbind the datasource
            this.radGridView1.MasterGridViewTemplate.DataSource = null;

            // Clear all columns
            this.radGridView1.MasterGridViewTemplate.Columns.BeginUpdate();
            this.radGridView1.MasterGridViewTemplate.Columns.Clear();
            this.radGridView1.MasterGridViewTemplate.Columns.EndUpdate();

            // Hide the grid
            this.radGridView1.Visible = false;
        }

        /// <summary>
        /// Reports a failed read: the grid and archive are emptied and the archive's error text, or
        /// a generic log-read error, is shown.
        /// </summary>
        private void meterObjectValue_ReadError(ErrorObject e)
        {
            if (this.IsWriting)
            {
                return;
            }

            LocalizationManager.Instance.UpdateCurrentLanguage();

            // Clear visible data
            this.ClearGrid();

            this.MeterObjectArchiveValue.Clear();

            if (!string.IsNullOrEmpty(this.MeterObjectArchiveValue.ErrorMessage))
            {
                this.SetLabel(this.MeterObjectArchiveValue.ErrorMessage, true);
            }
            else
            {
                this.SetLabelByResourceText("txtReadErrorLogData", true);
            }

            this.EnableUI(true);
        }

        /// <summary>
        /// The help label is only visible while the grid has no rows; an error message gets a
        /// salmon background and a normal one the default color.
        /// </summary>
        private void SetLabel(string text, bool error)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new CallbackStringBool(this.SetLabel), text, error);
                return;
            }

            this.lblHelpText.Visible = this.radGridView1.MasterGridViewTemplate.Rows.Count <= 0;
            this.lblHelpText.BringToFront();
            this.lblHelpText.Text = text;
            this.lblHelpText.BackColor = error ? Color.Salmon : Control.DefaultBackColor;
        }

        private void SetLabelByResourceText(string resourceText, bool error)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new CallbackStringBool(this.SetLabelByResourceText), resourceText, error);
                return;
            }

            // With a null template the lifted comparison null <= 0 is false, so the label stays
            // hidden instead of throwing.
            this.lblHelpText.Visible = this.radGridView1.MasterGridViewTemplate?.Rows.Count <= 0;
            this.lblHelpText.BringToFront();
            this.lblHelpText.Text = TextDataControls.ResourceManager.GetString(resourceText);
            this.lblHelpText.BackColor = error ? Color.Salmon : Control.DefaultBackColor;
        }

        /// <summary>
        /// Same as SetLabelByResourceText but looks the key up in the main-form resources, used for
        /// the password message.
        /// </summary>
        private void SetLabelByResourceTextMainForm(string resourceText, bool error)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new CallbackStringBool(this.SetLabelByResourceTextMainForm), resourceText, error);
                return;
            }

            this.lblHelpText.Visible = this.radGridView1.MasterGridViewTemplate.Rows.Count <= 0;
            this.lblHelpText.BringToFront();
            this.lblHelpText.Text = TextMainForm.ResourceManager.GetString(resourceText);
            this.lblHelpText.BackColor = error ? Color.Salmon : Control.DefaultBackColor;
        }

        /// <summary>
        /// Handles the read result: OK refills the grid, an Error with the session's password flag
        /// set shows a password message and tells the session, and any other result just discards
        /// the read values.
        /// </summary>
        private void meterObjectValue_ValueRead(ReadOrWriteResult result)
        {
            if (result == ReadOrWriteResult.OK)
            {
                this.FillGrid();
            }
            else if (result == ReadOrWriteResult.Error && this.MeterSession.ModeCPasswordIncorrect)
            {
                // Clear the read values
                this.MeterObjectArchiveValue.Clear();
                // The session flag is reset here before the message is shown, so a later read
                // reports password trouble only if it is set again.
                this.MeterSession.ModeCPasswordIncorrect = false;

                this.StopProgressBar();
                ErrorObject e = ErrorList.Instance.GetErrorById("ERROR");

                // The description of the error with id "ERROR" takes priority; the main-form
                // resource text is the fallback when it is empty.
                if (string.IsNullOrEmpty(e.Description))
                {
                    this.SetLabelByResourceTextMainForm("ModeCPasswordIncorrect", true);
                }
                else
                {
                    this.SetLabel(e.Description, true);
                }

                this.MeterSession.ModeCPasswordIsIncorrect();
            }
            else
            {
                this.MeterObjectArchiveValue.Clear();
            }

            // Every branch ends by re-enabling the UI and notifying the session that data changed.
            this.EnableUI(true);
            this.MeterSession.DataHasChanged();
        }

        /// <summary>
        /// Hides the busy indicators without touching the buttons; used by the password path and by
        /// the session's hide request.
        /// </summary>
        private void StopProgressBar()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Callback(this.StopProgressBar));
                return;
            }

            this.lblAction.Visible = false;
            this.progressBar1.Visible = false;
            this.progressBar1.Style = ProgressBarStyle.Continuous;
        }

        /// <summary>
        /// Rebinds the grid to a fresh data table from the archive; posting through BeginInvoke
        /// keeps ClearGrid, the binding and UpdateControl on the UI thread in that order.
        /// </summary>
        private void FillGrid()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Callback(this.FillGrid));
                return;
            }

            // Remove the current data
            this.ClearGrid();

            if (this.radGridView1?.MasterGridViewTemplate == null)
            {
                return;
            }

            // Set new DataSource
            this.radGridView1.MasterGridViewTemplate.DataSource = this.MeterObjectArchiveValue?.ShowArchiveInDataGrid();
            this.radGridView1.Visible = this.radGridView1.MasterGridViewTemplate.DataSource != null;

            // Use the generated header texts as unique column names
            if (this.radGridView1.Visible)
            {
                // Freezes the generated header texts as column keys before Translate overwrites
                // HeaderText.
                foreach (GridViewDataColumn col in this.radGridView1.MasterGridViewTemplate.Columns)
                {
                    col.UniqueName = col.HeaderText;
                }

                this.Translate(this, EventArgs.Empty);
            }


            this.UpdateControl();
        }

        #endregion

        #region Data control event handlers

        /// <summary>
        /// The block size and both dates are copied again right before reading, so the archive uses
        /// the current picker values even if a change event was missed; the result arrives through
        /// ValueRead or ReadError.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            this.MeterObjectArchiveValue.BlockSize = (int)this.nudBlockSize.Value;
            this.MeterObjectArchiveValue.EndDateLogger = this.dtpEnd.Value;
            this.MeterObjectArchiveValue.StartDateLogger = this.dtpStart.Value;
            this.ClearGrid();
            this.MeterObjectArchiveValue.Clear();
            // The UI is disabled only after the read is started, and it stays disabled until one
            // of the result handlers calls EnableUI(true).
            this.MeterSession.Read(this.MeterObjectArchiveValue, true);

            this.lblHelpText.Visible = false;
            this.lblAction.Text = TextDataControls.lblActionReadLogger;
            this.EnableUI(false);
        }

        /// <summary>
        /// Resets the meter's logger after a Yes/No confirmation whose default button is No; any
        /// answer other than Yes aborts.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Confirm a reset, show a MessageBox
            if (MessageBox.Show(
                    TextDataControls.txtResetConfirmationBody,
                    TextDataControls.txtResetConfirmationCaption,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // IsWriting is set before the write starts so that an error event raised during the
            // write does not also report a read error.
            this.IsWriting = true;
            this.MeterSession.Write(this.MeterObjectArchiveValue, true);
            this.lblHelpText.Visible = false;
            this.lblAction.Text = TextDataControls.lblActionResetLogger;
            this.EnableUI(false);
            this.MeterObjectArchiveValue.Clear();
        }

        private void dtpStart_ValueChanged(object sender, EventArgs e)
        {
            if (this.MeterObjectArchiveValue != null)
            {
                this.MeterObjectArchiveValue.StartDateLogger = this.dtpStart.Value;
            }
        }

        private void dtpEnd_ValueChanged(object sender, EventArgs e)
        {
            if (this.MeterObjectArchiveValue != null)
            {
                this.MeterObjectArchiveValue.EndDateLogger = this.dtpEnd.Value;
            }
        }

        /// <summary>
        /// Each change is written to the archive and persisted to user settings immediately, so the
        /// chosen block size becomes the default for later panels.
        /// </summary>
        private void nudBlockSize_ValueChanged(object sender, EventArgs e)
        {
            if (this.MeterObjectArchiveValue != null)
            {
                this.MeterObjectArchiveValue.BlockSize = (int)this.nudBlockSize.Value;
            }

            GlobalSettings.Settings.BlockSize = this.nudBlockSize.Value;
            GlobalSettings.UTUserSettings.Save();
        }

        /// <summary>
        /// Central switch for the busy state; buttons are only enabled when enable is true and the
        /// archive reports the matching capability, so a null archive keeps both disabled.
        /// </summary>
        private void EnableUI(bool enable)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new CallbackBool(this.EnableUI), enable);
                return;
            }

            this.radGridView1.Enabled = enable;
            this.btnRead.Enabled = enable && this.MeterObjectArchiveValue?.IsReadable == true;
            this.btnReset.Enabled = enable && this.MeterObjectArchiveValue?.IsResetable == true;

            // While busy, the action label and a marquee bar are shown; when idle, or when the
            // host has disabled the panel, both are hidden and the bar returns to Continuous.
            if (!this.IgnoreProgressBar)
            {
                this.lblAction.Visible = !enable;
                this.progressBar1.Visible = !enable;
                this.progressBar1.Style = enable ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
            }
            else
            {
                this.lblAction.Visible = false;
                this.progressBar1.Visible = false;
                this.progressBar1.Style = ProgressBarStyle.Continuous;
            }

            this.pnlIntervalSelection.Enabled = enable;
        }

        /// <summary>
        /// Wired to the end-date check box; enables the end picker and its label and recomputes the
        /// read mode.
        /// </summary>
        private void cbReadAll_CheckedChanged(object sender, EventArgs e)
        {
            this.dtpEnd.Enabled = this.cbEnd.Checked;
            this.lblEnd.Enabled = this.cbEnd.Checked;

            this.SetReadMode();
        }

        /// <summary>
        /// Maps the two check boxes to a read mode: both checked reads during the range, start only
        /// reads from the start date, end only reads until the end date, and neither reads
        /// everything.
        /// </summary>
        private void SetReadMode()
        {
            if (this.MeterObjectArchiveValue == null)
            {
                return;
            }

            // Set the appropriate ReadMode

            if (this.cbStart.Checked)
            {
                if (this.cbEnd.Checked)
                {
                    this.MeterObjectArchiveValue.ReadAll = MeterObjectArchiveValue.ReadMode.DuringRange;
                }
                else
                {
                    this.MeterObjectArchiveValue.ReadAll = MeterObjectArchiveValue.ReadMode.FromStartDate;
                }
            }
            else
            {
                this.MeterObjectArchiveValue.ReadAll = this.cbEnd.Checked ? MeterObjectArchiveValue.ReadMode.UntilEndDate : MeterObjectArchiveValue.ReadMode.All;
            }
        }

        private void cbStart_CheckedChanged(object sender, EventArgs e)
        {
            this.lblStart.Enabled = this.cbStart.Checked;
            this.dtpStart.Enabled = this.cbStart.Checked;

            this.SetReadMode();
        }

        /// <summary>
        /// Keeps column widths and picker layout in step with the panel size.
        /// </summary>
        private void IntervalLoggerControl_SizeChanged(object sender, EventArgs e)
        {
            this.UpdateControl();
        }

        /// <summary>
        /// Called by the host; disabling marks the progress indicators as ignored so the panel
        /// looks disabled rather than busy.
        /// </summary>
        public override void EnableControl(bool enable)
        {
            this.IgnoreProgressBar = !enable;
            this.EnableUI(enable);
        }

        /// <summary>
        /// Subscribed in the constructor to the session's HideActionControlsOnDataControl event.
        /// </summary>
        protected override void meterSession_HideStatusControls()
        {
            this.StopProgressBar();
        }

        #endregion

        #region / / / G r i d

        /// <summary>
        /// Grid behavior that only forwards mouse wheel handling to the base behavior.
        /// </summary>
        private class MyGridBehavior : BaseGridBehavior
        {
            public override bool OnMouseWheel(MouseEventArgs e)
            {
                return base.OnMouseWheel(e);
            }

        }

        #endregion
    }
}
