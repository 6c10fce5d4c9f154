/*
 * Displays the values of one billing-data readout object in a Telerik grid and reads them from the
 * meter when Read is clicked. The constructor builds the four grid columns and binds them to the
 * readout's values. A click subscribes to the readout's ValueRead and ReadError events before
 * asking the MeterSession to read, and those callbacks, which may arrive on other threads, are
 * marshalled to the UI thread to update the status label, progress bar and grid. Sort field, sort
 * direction, category grouping and Code-column visibility are kept in GlobalSettings and saved on
 * each change. BuildScreen applies those settings whenever data, settings or size change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Shared.Business.Connection;
using Fenrinor.Business.MeterSession;
using Shared.Connection;
using Shared.Connection.Events;
using Shared.Infra;
using Shared.MeterDatabase.Collections;

namespace Fenrinor.UI.DataControls
{
    public class DataReadOutControl : DataControl
    {
        #region Fields
        private IContainer components;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblDataReadOut;
        private Telerik.WinControls.UI.RadGridView gvDataReadOut;
        private System.Windows.Forms.ProgressBar pbReadBillingData;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblSortBy;
        private System.Windows.Forms.RadioButton rdCategory;
        private System.Windows.Forms.RadioButton rdAlphabet;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.CheckBox cbShowObisCode;
        private Telerik.WinControls.RadThemeManager radThemeManager1;

        /// <summary>
        /// The readout whose values fill the grid; set once in the constructor and never null
        /// afterwards, since the constructor throws otherwise.
        /// </summary>
        private MeterObjectDataReadout BillingData { get; }
        private MeterSession MeterSession { get; }
        #endregion // Fields

        #region .ctor
        /// <summary>
        /// Only the first element of movList is used, and it must be a MeterObjectDataReadout. An
        /// empty list makes FirstOrDefault return null, and so does a first element of another
        /// type; either way the constructor throws. showObisCode sets the initial state of the Code
        /// checkbox.
        /// </summary>
        public DataReadOutControl(List<MeterObjectValue> movList, MeterSession meterSession, bool showObisCode)
        {
            InitializeComponent(showObisCode);

            this.BillingData = movList.FirstOrDefault() as MeterObjectDataReadout;

            if (this.BillingData == null) // This should never happen!!
            {
                throw new Exception(TextDataReadoutControl.NoDataReadOutObject);
            }

            this.MeterSession = meterSession;
            // The MeterSession must be assigned before InitGridViewColumns runs, because that call
            // ends in BuildScreen, which notifies MeterSession of changed data.
            this.MeterSession.HideActionControlsOnDataControl += meterSession_HideStatusControls;

            this.MeterSession.CommunicationInterface.ReadBillingDataError += CommunicationInterface_ReadBillingDataError;
            this.InitGridViewColumns();

            // An empty text id clears the status label and hides the progress bar, so the control
            // starts with no status shown.
            this.ChangeStatusControls("", showProgressBar: false);
            try
            {
                Translate(this, EventArgs.Empty);
                LocalizationManager.Instance.LanguageChanged += Translate;
            }
            catch (Exception ex)
            {
                new UTErrorWindow(TextDataReadoutControl.GeneralError + ":" + ex).Show();
            }

            // This handler detaches itself on its first call, so it reacts to one finished action
            // only.
            this.MeterSession.CommunicationInterface.CurrentActionFinished += CommunicationInterface_CurrentActionFinished;
        }

        /// <summary>
        /// Runs once at construction and again on every LanguageChanged event. Headers are set by
        /// each column's UniqueName, which InitGridViewColumns assigns; a column with any other
        /// UniqueName gets an empty header.
        /// </summary>
        private void Translate(object sender, EventArgs e)
        {
            LocalizationManager.Instance.UpdateCurrentLanguage();

            btnRead.Text = TextDataControls.btnRead;
            lblSortBy.Text = TextDataReadoutControl.SortBy;
            rdAlphabet.Text = TextDataReadoutControl.Alphabet;
            rdCategory.Text = TextDataReadoutControl.Category;
            cbShowObisCode.Text = TextDataControls.cbShowObisCode;

            if (this.gvDataReadOut?.MasterGridViewTemplate == null)
            {
                return;
            }

            foreach (GridViewDataColumn gridViewDataColumn in this.gvDataReadOut.MasterGridViewTemplate.Columns)
            {
                switch (gridViewDataColumn.UniqueName)
                {
                    case "Name":
                        gridViewDataColumn.HeaderText = TextDataControls.columnName;
                        break;

                    case "Code":
                        gridViewDataColumn.HeaderText = TextDataControls.columnCode;
                        break;

                    case "Value":
                        gridViewDataColumn.HeaderText = TextDataControls.columnValue;
                        break;

                    case "Category":
                        gridViewDataColumn.HeaderText = TextDataControls.columnCategory;
                        break;

                    default:
                        gridViewDataColumn.HeaderText = string.Empty;
                        break;
                }
            }
        }
        #endregion // .ctor

        #region Methods
        /// <summary>
        /// The handler is removed before the thread check. When BeginInvoke runs it again on the UI
        /// thread, the second removal finds nothing to remove and has no effect. A successful
        /// action does nothing. A failed one shows an error titled with the action name, detaches
        /// both readout handlers and shows the error status.
        /// </summary>
        private void CommunicationInterface_CurrentActionFinished(object sender, CurrentActionEventArgs e)
        {
            this.MeterSession.CommunicationInterface.CurrentActionFinished -= CommunicationInterface_CurrentActionFinished;

            if (this.InvokeRequired)
            {
                CurrentActionError currentActionError = new CurrentActionError(CommunicationInterface_CurrentActionFinished);
                this.BeginInvoke(currentActionError, sender, e);
            }
            else
            {
                if (e.Success)
                {
                    return;
                }

                base.OnShowErrorWindow(e.Action + " failure", null);
                BillingData.ValueRead -= billingData_ValueRead;
                BillingData.ReadError -= billingData_ReadError;
                ChangeStatusControls("ErrorReadBillingData");
            }
        }

        /// <summary>
        /// The handlers are attached before Read is called so that a result raised during the call
        /// is not missed. Each handler detaches itself when it runs. forceRead asks for a fresh
        /// read rather than a value that is already present.
        /// </summary>
        private void ReadBillingDataObject()
        {
            BillingData.ValueRead += billingData_ValueRead;
            BillingData.ReadError += billingData_ReadError;
            MeterSession.Read(BillingData, forceRead: true);

            ChangeStatusControls("ReadingBillingData", true);
            MeterSession.StartingReadingBillingData();
        }

        /// <summary>
        /// Reached from the readout's ReadError event and from
        /// CommunicationInterface_ReadBillingDataError. Work is posted to the UI thread with
        /// BeginInvoke, so the caller does not wait. It ends the billing-data read on the session
        /// and shows the error status.
        /// </summary>
        private void billingData_ReadError(ErrorObject e)
        {
            if (this.InvokeRequired)
            {
                ReadErrorCallBack callBack = new ReadErrorCallBack(billingData_ReadError);
                this.BeginInvoke(callBack, e);
            }
            else
            {
                MeterSession.CommunicationInterface.ReadBillingDataError -= CommunicationInterface_ReadBillingDataError;
                MeterSession.FinishingReadingBillingData();

                this.BillingData.ReadError -= billingData_ReadError;

                ChangeStatusControls("ErrorReadBillingData");
            }
        }

        /// <summary>
        /// The empty ErrorObject only satisfies the signature, because billingData_ReadError
        /// ignores its argument. The error window is requested right after that call, which may
        /// only have been queued on the UI thread.
        /// </summary>
        private void CommunicationInterface_ReadBillingDataError()
        {
            billingData_ReadError(new ErrorObject());
            base.OnShowErrorWindow(TextDataReadoutControl.ErrorReadBillingData, TextDataReadoutControl.ErrorReadBillingData);
        }

        /// <summary>
        /// On success the read is closed on the session, the handler detaches itself, and the grid
        /// is rebound so the newly read values appear.
        /// </summary>
        private void billingData_ValueRead(ReadOrWriteResult result)
        {
            if (this.InvokeRequired)
            {
                ValueReadCallBack callBack = new ValueReadCallBack(billingData_ValueRead);
                this.BeginInvoke(callBack, result);
            }
            else
            {
                MeterSession.CommunicationInterface.ReadBillingDataError -= CommunicationInterface_ReadBillingDataError;
                MeterSession.FinishingReadingBillingData();

                this.BillingData.ValueRead -= billingData_ValueRead;

                ChangeStatusControls("DoneReadingBillingData");

                this.SetGridView();
            }
        }

        /// <summary>
        /// Uses Invoke, so a caller on another thread waits until the label and progress bar are
        /// updated. A non-empty textId is a resource key, for example "ReadingBillingData",
        /// "DoneReadingBillingData" or "ErrorReadBillingData", looked up in TextDataReadoutControl.
        /// </summary>
        private void ChangeStatusControls(string textId, bool showProgressBar = false)
        {
            if (this.InvokeRequired)
            {
                HideStatusControlsCallBack callBack = new HideStatusControlsCallBack(ChangeStatusControls);
                Invoke(callBack, textId, showProgressBar);
            }
            else
            {
                // A key missing from the resources makes GetString return null, which leaves the
                // label empty.
                lblDataReadOut.Text = textId == "" ? "" : TextDataReadoutControl.ResourceManager.GetString(textId);

                if (showProgressBar)
                {
                    // Marquee style shows an animated bar while the read has no measurable
                    // progress.
                    pbReadBillingData.Style = ProgressBarStyle.Marquee;
                    pbReadBillingData.Show();
                }
                else
                {
                    pbReadBillingData.Style = ProgressBarStyle.Continuous;
                    pbReadBillingData.Hide();
                }
            }
        }
        #endregion // Methods

        #region Methods
        /// <summary>
        /// Disabling hides the progress bar but leaves the status text as it is; enabling clears
        /// the text.
        /// </summary>
        public override void EnableControl(bool enable)
        {
            this.gvDataReadOut.Enabled = enable;

            if (enable)
            {
                lblDataReadOut.Text = "";
            }
            else
            {
                pbReadBillingData.Hide();
            }
        }
        #endregion // Methods

        #region GridView Functions
        /// <summary>
        /// Updates are suspended so that the rebind and BuildScreen redraw the grid only once.
        /// </summary>
        private void SetGridView()
        {
            gvDataReadOut.SuspendUpdate();
            gvDataReadOut.SuspendLayout();

            Translate(this, EventArgs.Empty);

            // Binding an empty list first means the next line always replaces a different source,
            // even when the readout hands back the same collection instance as before.
            gvDataReadOut.DataSource = new List<MeterObjectValue>();
            gvDataReadOut.DataSource = this.BillingData.DataReadoutMeterObjectValues;
               
            UpdateControl();

            gvDataReadOut.ResumeLayout();
            gvDataReadOut.ResumeUpdate();
        }

        /// <summary>
        /// Columns are created by field name, then found again by that field name to set ReadOnly,
        /// UniqueName and a localized header. Translate and SetColumnProperties switch on the
        /// UniqueName set here. The method ends by binding data, so the grid is populated from the
        /// start.
        /// </summary>
        private void InitGridViewColumns()
        {
            this.gvDataReadOut.MasterGridViewTemplate.Columns.BeginUpdate();
            this.gvDataReadOut.MasterGridViewTemplate.Columns.Clear();
            this.gvDataReadOut.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Category"));
            this.gvDataReadOut.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Code"));
            this.gvDataReadOut.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Name"));
            this.gvDataReadOut.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Value"));


            // Set Column properties
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Category").ReadOnly = true;
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Category").UniqueName = "Category";
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Category").HeaderText = TextDataControls.columnCategory;

            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Name").ReadOnly = true;
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Name").UniqueName = "Name";
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Name").HeaderText = TextDataControls.columnName;

            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Code").ReadOnly = true;
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Code").UniqueName = "Code";
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Code").HeaderText = TextDataControls.columnCode;

            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Value").ReadOnly = true;
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Value").UniqueName = "Value";
            this.gvDataReadOut.MasterGridViewTemplate.Columns.FindByDataField("Value").HeaderText = TextDataControls.columnValue;

            this.gvDataReadOut.MasterGridViewTemplate.Columns.EndUpdate();
            SetGridView();
        }

        /// <summary>
        /// The stored sort is applied only when forced or when it differs from the grid's first
        /// sort expression. A direction string other than "Ascending" or "Descending" is treated as
        /// no sort order.
        /// </summary>
        private void SortGridView(bool isForced)
        {
            if (!this.IsSortChanged(isForced))
            {
                return;
            }

            switch (GlobalSettings.Settings.GridSortingDirection) // As string in XML file
            {
                case "Ascending":
                    this.AddSortExpression(RadSortOrder.Ascending);
                    break;

                case "Descending":
                    this.AddSortExpression(RadSortOrder.Descending);
                    break;

                default: // None
                    this.AddSortExpression(RadSortOrder.None);
                    break;
            }
        }

        /// <summary>
        /// The expression is added to any that already exist. GridSorting is used as the field
        /// name; if it is not a string, the cast yields null.
        /// </summary>
        private void AddSortExpression(RadSortOrder sortOrder)
        {
            string gridViewValue = GlobalSettings.Settings.GridSorting as string;

            try
            {
                this.gvDataReadOut.MasterGridViewTemplate.SortExpressions.Add(gridViewValue, sortOrder);
            }
            catch (Exception)
            {
                // Columns are setup with correct column settings. If a value is not available, it crashes the entire tab.
            }
        }

        /// <summary>
        /// If the grid has no sort expression, only a forced call reports a change. For example, a
        /// grid sorted by "Name" Ascending with settings "Name" and "Ascending" returns false,
        /// while settings "Name" and "Descending" return true.
        /// </summary>
        private bool IsSortChanged(bool isForced)
        {
            if (isForced)
            {
                return true;
            }

            var gridSortField = this.gvDataReadOut?.MasterGridViewTemplate?.SortExpressions.FirstOrDefault();

            if (gridSortField == null)
            {
                return false;
            }

            if (gridSortField.FieldName != GlobalSettings.Settings.GridSorting)
                return true;

            switch (gridSortField.SortOrder)
            {
                case RadSortOrder.Ascending:
                    return GlobalSettings.Settings.GridSortingDirection != "Ascending";
                case RadSortOrder.Descending:
                    return GlobalSettings.Settings.GridSortingDirection != "Descending";
                case RadSortOrder.None:
                default:
                    return GlobalSettings.Settings.GridSortingDirection != "None";
            }
        }

        /// <summary>
        /// Copies the user's first sort expression into the settings and saves them. With no sort
        /// left, the settings fall back to "Code" with direction "None". The settings now match the
        /// grid, so the closing SortGridView call normally finds no difference and adds nothing.
        /// </summary>
        private void gvDataReadOut_SortChanged(object sender, GridViewCollectionChangedEventArgs e)
        {
            if (!(this.gvDataReadOut?.MasterGridViewTemplate?.SortExpressions.Count > 0))
            {
                GlobalSettings.Settings.GridSorting = "Code";
                GlobalSettings.Settings.GridSortingDirection = "None";
            }
            else
            {
                GridSortField gridSortField = this.gvDataReadOut.MasterGridViewTemplate.SortExpressions.First();
                GlobalSettings.Settings.GridSorting = gridSortField.FieldName;
                
                switch (gridSortField.SortOrder)
                {
                    case RadSortOrder.Ascending:
                        GlobalSettings.Settings.GridSortingDirection = "Ascending";
                        break;
                    
                    case RadSortOrder.Descending:
                        GlobalSettings.Settings.GridSortingDirection = "Descending";
                        break;
                    
                    case RadSortOrder.None:
                    default:
                        GlobalSettings.Settings.GridSortingDirection = "None";
                        break;
                }
            }
            
            GlobalSettings.UTUserSettings.Save();
            SortGridView(isForced: false);
        }
        #endregion // GridView Functions

        #region GridView Event Handlers
        /// <summary>
        /// Shows the description of the row the user moves to. Rows without a bound item, group
        /// header rows and items that are not MeterObjectValue leave the description box unchanged.
        /// </summary>
        private void gvDataReadOut_CurrentRowChanged(object sender, CurrentRowChangedEventArgs e)
        {
            if (e?.CurrentRow?.DataBoundItem == null)
            {
                return;
            }

            if (e.CurrentRow.RowElementType.FullName == "Telerik.WinControls.UI.GridGroupHeaderElement")
            {
                return;
            }

            MeterObjectValue movValue = e?.CurrentRow?.DataBoundItem as MeterObjectValue;

            if (movValue == null)
            {
                return;
            }

            SetText(movValue.Description, txtDescription);
        }
        #endregion // GridView Event Handlers

        #region Control Event Handlers
        /// <summary>
        /// Each click starts a new read with a fresh set of readout handlers.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            this.ReadBillingDataObject();
        }

        /// <summary>
        /// This handler is wired only to rdCategory. It also fires when rdCategory is unchecked
        /// because rdAlphabet, in the same panel, was selected, so this one handler covers both
        /// choices.
        /// </summary>
        private void rdCategory_CheckedChanged(object sender, EventArgs e)
        {
            GlobalSettings.Settings.Sorting = rdCategory.Checked ? UTSettings.SortingType.Category : UTSettings.SortingType.Alphabet;
            GlobalSettings.UTUserSettings.Save();
            UpdateControl();
        }

        /// <summary>
        /// Stores the checkbox state as ShowObisCode, saves it and rebuilds so the Code column is
        /// shown or hidden.
        /// </summary>
        private void cbHideObisCode_CheckedChanged(object sender, EventArgs e)
        {
            GlobalSettings.Settings.ShowObisCode = this.cbShowObisCode.Checked;
            GlobalSettings.UTUserSettings.Save();
            UpdateControl();
        }
        #endregion // Control Event Handlers

        #region Private Methods
        /// <summary>
        /// Runs BuildScreen synchronously on the UI thread, so callers from other threads wait
        /// until the screen is rebuilt.
        /// </summary>
        private void UpdateControl()
        {
            if (this.gvDataReadOut.InvokeRequired)
            {
                UICallback callback = new UICallback(BuildScreen);
                this.Invoke(callback);
            }
            else
            {
                BuildScreen();
            }
        }

        /// <summary>
        /// Marshals the text assignment to the control's UI thread with Invoke when needed.
        /// </summary>
        private void SetText(string text, Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                SetTextCallback callback = new SetTextCallback(SetText);
                this.Invoke(callback, text, ctrl);
            }
            else
            {
                ctrl.Text = text;
            }
        }

        /// <summary>
        /// Any exception inside is swallowed. After rebuilding, it tells the MeterSession that the
        /// data has changed, unless the session is null.
        /// </summary>
        private void BuildScreen()
        {
            try
            {
                gvDataReadOut.SuspendUpdate();
                gvDataReadOut.SuspendLayout();
                UpdateColumns();
                UpdateCheckboxes();
                UpdateGridViewEnabled();
                gvDataReadOut.ResumeLayout();
                gvDataReadOut.ResumeUpdate();
                MeterSession?.DataHasChanged();
            }
            catch
            {
                // Suppress exceptions in this method since it is non-critical
            }
        }

        /// <summary>
        /// The grid is usable only once a data source is bound.
        /// </summary>
        private void UpdateGridViewEnabled()
        {
            this.gvDataReadOut.Enabled = this.gvDataReadOut.DataSource != null;
        }

        /// <summary>
        /// Each handler is detached while the control's state is set from the settings. Otherwise
        /// setting Checked here would fire the handler, which would save the settings again and
        /// call UpdateControl from inside BuildScreen.
        /// </summary>
        private void UpdateCheckboxes()
        {
            this.rdCategory.CheckedChanged -= this.rdCategory_CheckedChanged;
            this.rdCategory.Checked = GlobalSettings.Settings.Sorting == UTSettings.SortingType.Category;
            this.rdCategory.Enabled = this.gvDataReadOut.DataSource != null;
            this.rdCategory.CheckedChanged += this.rdCategory_CheckedChanged;

            this.cbShowObisCode.CheckedChanged -= cbHideObisCode_CheckedChanged;
            this.cbShowObisCode.Checked = GlobalSettings.Settings.ShowObisCode;
            cbShowObisCode.Enabled = gvDataReadOut.DataSource != null;
            this.cbShowObisCode.CheckedChanged += cbHideObisCode_CheckedChanged;
        }

        private void UpdateColumns()
        {
            SetColumnProperties();
        }

        /// <summary>
        /// Runs on every rebuild, including each resize, so the group expression and column widths
        /// are recomputed from the current settings and grid size.
        /// </summary>
        private void SetColumnProperties()
        {
            // Content of Category- and ObisCodeColumn need da be set according to current settings. Name, description and value must adapt to overall size of control.
            if (this.gvDataReadOut?.MasterGridViewTemplate == null)
            {
                return;
            }

            foreach (GridViewDataColumn col in this.gvDataReadOut.MasterGridViewTemplate.Columns)
            {
                switch (col.UniqueName)
                {
                    case "Category":
                        this.gvDataReadOut.MasterGridViewTemplate.GroupByExpressions.BeginUpdate();
                        this.gvDataReadOut.MasterGridViewTemplate.GroupByExpressions.Clear();
                        // The Category column is hidden in Category mode, because the rows are
                        // grouped by category there and the group headers already show it.
                        col.IsVisible = GlobalSettings.Settings.Sorting == UTSettings.SortingType.Alphabet;

                        if (GlobalSettings.Settings.Sorting == UTSettings.SortingType.Category)
                        {
                            // Grouping is added only when data is bound; in Alphabet mode the
                            // groups cleared above stay empty.
                            if (this.gvDataReadOut.DataSource != null)
                            {
                                GridGroupByExpression expression = new GridGroupByExpression();

                                GridGroupByField field = new GridGroupByField
                                {
                                    FieldName = "Category",
                                    HeaderText = "Category",
                                    FormatString = "{0}: {1}"
                                };

                                expression.GroupByFields.Add(field);
                                expression.SelectFields.Add(field);
                                this.gvDataReadOut.MasterGridViewTemplate.GroupByExpressions.Add(expression);
                            }
                        }

                        this.gvDataReadOut.MasterGridViewTemplate.GroupByExpressions.EndUpdate();

                        break;
                    case "Code":
                        col.IsVisible = GlobalSettings.Settings.ShowObisCode;
                        break;
                }
            }

            // Name and Value are never hidden here, so at least two columns stay visible and the
            // division below never divides by zero.
            int visibleColumnCount = this.gvDataReadOut.MasterGridViewTemplate.Columns.Count(c => c.IsVisible);

            const int scrollBarWidth = 19; // Vertical scrollbar width
            bool isSorted = GlobalSettings.Settings.Sorting == UTSettings.SortingType.Category;
            // Assumes each row is 20 pixels high to guess whether the vertical scrollbar is shown.
            bool isVerticalSbVisible = this.gvDataReadOut.Rows.Count * 20 >= this.gvDataReadOut.Height;
            // Subtracts one pixel for each gap between visible columns.
            int sizeReductionNumber = visibleColumnCount - 1;
            // Example: width 447 in Category mode with the Code column shown and 15 rows on a
            // 232-pixel grid. There are 3 visible columns, so 447 - 19 - 19 - 2 = 407, and 407 / 3
            // gives 135 pixels per column by integer division.
            var totalValWidth = this.gvDataReadOut.Width - (isSorted ? scrollBarWidth : 0) - (isVerticalSbVisible ? scrollBarWidth : 0) - sizeReductionNumber;
            foreach (GridViewDataColumn col in this.gvDataReadOut.MasterGridViewTemplate.Columns.Where(c => c.IsVisible))
            {
                int newColwidth = totalValWidth / visibleColumnCount;
                // Min and max are both pinned to the computed width so the Fill mode cannot
                // stretch the column; a very narrow grid gives a negative width, which is clamped
                // to 0.
                col.MinWidth = newColwidth < 0 ? 0 : newColwidth;
                col.MaxWidth = newColwidth < 0 ? 0 : newColwidth;
            }

            // The last visible column gets MaxWidth 0 instead of the computed width, so it alone
            // is not held to exactly that width.
            GridViewDataColumn lastColumn = this.gvDataReadOut.MasterGridViewTemplate.Columns.LastOrDefault(c => c.IsVisible);
            if (lastColumn != null)
            {
                lastColumn.MaxWidth = 0;
            }

            // The stored sort is forced back on every rebuild, after the grouping was cleared and
            // rebuilt above.
            SortGridView(isForced: true);
        }
        #endregion // Private Methods

        /// <summary>
        /// A resize changes the available width, so the column widths are recomputed.
        /// </summary>
        private void DataReadOutControl_SizeChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }

        #region Callbacks
        /// <summary>
        /// Called through the MeterSession's HideActionControlsOnDataControl event; it clears the
        /// status text and hides the progress bar.
        /// </summary>
        protected override void meterSession_HideStatusControls()
        {
            this.ChangeStatusControls("");
        }

        /// <summary>
        /// These delegates match the signatures of the handlers they wrap, so Invoke and
        /// BeginInvoke can call those handlers again on the UI thread.
        /// </summary>
        private delegate void HideStatusControlsCallBack(string textId, bool showProgressBar);
        private delegate void ReadErrorCallBack(ErrorObject e);
        private delegate void SetTextCallback(string text, Control ctrl);
        private delegate void UICallback();
        private delegate void ValueReadCallBack(ReadOrWriteResult success);
        private delegate void CurrentActionError(object sender, CurrentActionEventArgs e);
        #endregion // Callbacks

        #region Dispose
        /// <summary>
        /// LanguageChanged belongs to a singleton, so the handler is removed on disposal; otherwise
        /// the singleton would keep this control alive and keep calling Translate on it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LocalizationManager.Instance.LanguageChanged -= Translate;
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion // Dispose

        #region Component Designer generated code
        /// <summary>
        /// The Code checkbox takes showObisCode before its CheckedChanged handler is attached, so
        /// setting the initial state triggers no save and no rebuild. rdAlphabet starts checked,
        /// and the rebuild run by the constructor then sets rdCategory from the saved Sorting
        /// setting.
        /// </summary>
        private void InitializeComponent(bool showObisCode)
        {
            Telerik.WinControls.ThemeSource themeSource = new Telerik.WinControls.ThemeSource();
            this.radThemeManager1 = new Telerik.WinControls.RadThemeManager();
            this.lblDataReadOut = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblSortBy = new System.Windows.Forms.Label();
            this.rdAlphabet = new System.Windows.Forms.RadioButton();
            this.rdCategory = new System.Windows.Forms.RadioButton();
            this.btnRead = new System.Windows.Forms.Button();
            this.gvDataReadOut = new Telerik.WinControls.UI.RadGridView();
            this.pbReadBillingData = new System.Windows.Forms.ProgressBar();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.cbShowObisCode = new System.Windows.Forms.CheckBox();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvDataReadOut)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDataReadOut
            // 
            this.lblDataReadOut.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblDataReadOut.AutoSize = true;
            this.lblDataReadOut.Location = new System.Drawing.Point(84, 326);
            this.lblDataReadOut.Name = "lblDataReadOut";
            this.lblDataReadOut.Size = new System.Drawing.Size(37, 13);
            this.lblDataReadOut.TabIndex = 0;
            this.lblDataReadOut.Text = "Action";
            // 
            // pbReadBillingData
            // 
            this.pbReadBillingData.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pbReadBillingData.Location = new System.Drawing.Point(250, 320);
            this.pbReadBillingData.MarqueeAnimationSpeed = 50;
            this.pbReadBillingData.Name = "pbReadBillingData";
            this.pbReadBillingData.Size = new System.Drawing.Size(200, 23);
            this.pbReadBillingData.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbReadBillingData.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel2.Controls.Add(this.lblSortBy);
            this.panel2.Controls.Add(this.rdAlphabet);
            this.panel2.Controls.Add(this.rdCategory);
            this.panel2.Controls.Add(this.cbShowObisCode);
            this.panel2.Location = new System.Drawing.Point(3, 241);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(443, 23);
            this.panel2.TabIndex = 1;
            // 
            // lblSortBy
            // 
            this.lblSortBy.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblSortBy.AutoSize = true;
            this.lblSortBy.Location = new System.Drawing.Point(3, 5);
            this.lblSortBy.Name = "lblSortBy";
            this.lblSortBy.Size = new System.Drawing.Size(41, 13);
            this.lblSortBy.TabIndex = 0;
            this.lblSortBy.Text = "Sort By";
            // 
            // rdAlphabet
            // 
            this.rdAlphabet.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.rdAlphabet.AutoSize = true;
            this.rdAlphabet.Checked = true;
            this.rdAlphabet.Location = new System.Drawing.Point(163, 3);
            this.rdAlphabet.Name = "rdAlphabet";
            this.rdAlphabet.Size = new System.Drawing.Size(76, 17);
            this.rdAlphabet.TabIndex = 2;
            this.rdAlphabet.TabStop = true;
            this.rdAlphabet.Text = "rdAlphabet";
            this.rdAlphabet.UseVisualStyleBackColor = true;
            // 
            // rdCategory
            // 
            this.rdCategory.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.rdCategory.AutoSize = true;
            this.rdCategory.Location = new System.Drawing.Point(82, 3);
            this.rdCategory.Name = "rdCategory";
            this.rdCategory.Size = new System.Drawing.Size(76, 17);
            this.rdCategory.TabIndex = 1;
            this.rdCategory.TabStop = true;
            this.rdCategory.Text = "rdCategory";
            this.rdCategory.UseVisualStyleBackColor = true;
            this.rdCategory.CheckedChanged += new System.EventHandler(this.rdCategory_CheckedChanged);
            // 
            // cbShowObisCode
            // 
            this.cbShowObisCode.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cbShowObisCode.AutoSize = true;
            this.cbShowObisCode.Location = new System.Drawing.Point(275, 3);
            this.cbShowObisCode.Name = "cbShowObisCode";
            this.cbShowObisCode.Size = new System.Drawing.Size(150, 17);
            this.cbShowObisCode.TabIndex = 0;
            this.cbShowObisCode.Text = "ShowObisCode";
            this.cbShowObisCode.UseVisualStyleBackColor = true;
            this.cbShowObisCode.Checked = showObisCode;
            this.cbShowObisCode.CheckedChanged += new System.EventHandler(this.cbHideObisCode_CheckedChanged);
            // 
            // btnRead
            // 
            this.btnRead.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnRead.Enabled = true;
            this.btnRead.Location = new System.Drawing.Point(3, 320);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(75, 23);
            this.btnRead.TabIndex = 3;
            this.btnRead.Text = "Read";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // radThemeManager1
            // 
            themeSource.StorageType = Telerik.WinControls.ThemeStorageType.Resource;
            themeSource.ThemeLocation = "Fenrinor.UI.Resources.RadGridViewStylesheet.xml";
            this.radThemeManager1.LoadedThemes.AddRange(new Telerik.WinControls.ThemeSource[] { themeSource });
            // 
            // gvDataReadOut
            // 
            this.gvDataReadOut.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gvDataReadOut.DataMember = null;
            this.gvDataReadOut.DataSource = null;
            this.gvDataReadOut.EnableFiltering = false;
            this.gvDataReadOut.Location = new System.Drawing.Point(3, 0);
            this.gvDataReadOut.MasterGridViewTemplate.AllowColumnRemove = false;
            this.gvDataReadOut.MasterGridViewTemplate.AllowDragToGroup = false;
            this.gvDataReadOut.MasterGridViewTemplate.AllowRowSelection = false;
            this.gvDataReadOut.MasterGridViewTemplate.AutoGenerateColumns = false;
            this.gvDataReadOut.MasterGridViewTemplate.ShowRowHeaderColumn = false;
            this.gvDataReadOut.MasterGridViewTemplate.AllowColumnHeaderContextMenu = false;
            this.gvDataReadOut.MasterGridViewTemplate.AllowCellContextMenu = false;
            this.gvDataReadOut.MasterGridViewTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.gvDataReadOut.Name = "gvDataReadOut";
            this.gvDataReadOut.RootElement.AccessibleDescription = "";
            this.gvDataReadOut.ShowGroupPanel = false;
            this.gvDataReadOut.Size = new System.Drawing.Size(447, 232);
            this.gvDataReadOut.SmallImageList = null;
            this.gvDataReadOut.TabIndex = 0;
            this.gvDataReadOut.Text = "DataReadOut";
            this.gvDataReadOut.ThemeName = "RadGridViewAldenexAndCylaren";
            this.gvDataReadOut.MasterGridViewTemplate.AllowAddNewRow = false;
            this.gvDataReadOut.MasterGridViewTemplate.AutoExpandGroups = true;
            this.gvDataReadOut.CurrentRowChanged += new Telerik.WinControls.UI.CurrentRowChangedEventHandler(this.gvDataReadOut_CurrentRowChanged);
            this.gvDataReadOut.SortChanged += new Telerik.WinControls.UI.GridViewCollectionChangedEventHandler(this.gvDataReadOut_SortChanged);
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtDescription.Location = new System.Drawing.Point(3, 270);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(446, 42);
            this.txtDescription.TabIndex = 2;
            // 
            // DataReadOutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gvDataReadOut);
            this.Controls.Add(this.pbReadBillingData);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblDataReadOut);
            this.Controls.Add(this.btnRead);
            this.Name = "DataReadOutControl";
            this.Size = new System.Drawing.Size(453, 344);
            this.SizeChanged += new System.EventHandler(this.DataReadOutControl_SizeChanged);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvDataReadOut)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion // Component Designer generated code
    }
}
