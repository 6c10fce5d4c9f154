/*
 * Shows a list of meter object values in a grid and lets the user read them from the meter, edit
 * them in dialogs and write the changed ones back through a MeterSession. A read or write runs one
 * object at a time: each result callback moves the shared index on and starts the next request,
 * and the last request is flagged as such. UpdateControl and the UICallback helpers move grid
 * rebuilds and progress updates onto the UI thread. Sort field, sort direction, grouping by
 * category and the code column are kept in GlobalSettings and saved whenever the user changes
 * them. A help box below the grid explains the selected row and shows short messages that a timer
 * reverts.
 */
using System;
using System.Windows.Forms;
using Shared.Business.Connection;
using Shared.Connection;
using Shared.Infra;
using Fenrinor.UI.DataControls.DataEditForms;
using Fenrinor.UI.UserControls;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Fenrinor.Business.MeterSession;
using Shared.MeterDatabase.Collections;
using Fenrinor.UI.Properties;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Fenrinor.UI.DataControls {
    public class KeyValueDataControl : DataControl {
        /// <summary>
        /// The list bound to the grid; the same objects are read, edited and written, so state
        /// changes on them show up after a rebuild.
        /// </summary>
        private List<MeterObjectValue> MeterObjectValueList { get; set; }
        /// <summary>
        /// Objects picked for the current Write All run, in list order; index points into this list
        /// while writing.
        /// </summary>
        private List<MeterObjectValue> DirtyMeterObjectValueList { get; set; }

        private readonly Timer timer = new Timer();

        /// <summary>
        /// Position in ReadableMeterObjectValueList while reading, or in DirtyMeterObjectValueList
        /// while writing; the callbacks use it to find the object whose handlers to detach, and it
        /// is reset to 0 when a run ends.
        /// </summary>
        private int index = 0;

        /// <summary>
        /// Set when a write callback reports failure; BuildScreen uses it once to keep Write All
        /// enabled and then clears it.
        /// </summary>
        private bool writeError;

        private MeterSession MeterSession { get; set; }

        /// <summary>
        /// Filled by DetectReadableMeterObjectValues; StartRead and the read callbacks index into
        /// it, so it must be filled before a read starts.
        /// </summary>
        private List<MeterObjectValue> ReadableMeterObjectValueList { get; set; }

        /// <summary>
        /// Help text saved before a temporary message replaces it, put back by timer_TickToolTip.
        /// </summary>
        private string previousText = string.Empty;

        private System.ComponentModel.IContainer components;
        private RadGridView radGridView1;
        private Button btnReadAll;
        private TextBox tbContextHelp;
        private Button btnWriteAll;
        private Button btnRead;
        protected ProgressBar progressBar1;
        private PictureBox pictureBox1;
        private Panel panel1;
        private Label lblSort;
        private RadioButton rbAlphabet;
        private RadioButton rbCategory;
        private CheckBox cbShowObisCode;
        private Label lblAction;
        private RadThemeManager radThemeManager1;

        /// <summary>
        /// Builds the controls before anything else, because every later step uses the grid and the
        /// checkbox state passed in. The session event lets the session hide the progress bar and
        /// action label of this control.
        /// </summary>
        public KeyValueDataControl(List<MeterObjectValue> movList, MeterSession meterSession, bool showObisCode) {
            InitializeComponent(showObisCode);
            MeterObjectValueList = movList;
            MeterSession = meterSession;
            meterSession.HideActionControlsOnDataControl += meterSession_HideStatusControls;
            progressBar1.Visible = false;
            InitGridViewColumns(showObisCode);

            Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += Translate;

            // Binding an empty list first and then the real list makes the grid take a fresh
            // binding of the list object.
            radGridView1.DataSource = new List<MeterObjectValue>();
            radGridView1.DataSource = MeterObjectValueList;
            // bij het initialiseren van het radgridview wordt de eerste item automatich geselecteerd. Hierdoor wordt ook de helptext van deze row geplaatst.
            // maar, wordt de eerste row niet geselecteerd. Hierdoor wordt de current rowchange event niet uitgevoerd
            // om dit op te vangen is dit de oplossing gekozen voor de help tekst [GUI-300]
            if (MeterObjectValueList.Count == 0) {
                // With no objects there is no help text to show, and the sort or grouping view is
                // not applied here.
                return;
            }
            tbContextHelp.Text = MeterObjectValueList.First().Description;
            // Applies grouping and sorting from the saved settings, which also rebuilds the
            // columns.
            ToggleView_Alphabet_Catogorized(GlobalSettings.Settings.Sorting == UTSettings.SortingType.Alphabetical);
        }

        public void InvalidateUi() {
            BuildScreen();
        }

        /// <summary>
        /// Runs once from the constructor and again on every language change, setting control texts
        /// from the resource tables.
        /// </summary>
        private void Translate(object sender, EventArgs e) {
            UIHelperFuncs.SetControlText(this, TextDataControls.ResourceManager);
            LocalizationManager.Instance.UpdateCurrentLanguage();
            lblSort.Text = TextDataReadoutControl.SortBy;
            rbAlphabet.Text = TextDataReadoutControl.Alphabet;
            rbCategory.Text = TextDataReadoutControl.Category;
            cbShowObisCode.Text = TextDataControls.cbShowObisCode;
        }

        /// <summary>
        /// Adds the saved sort field and direction to the grid, but only when forced or when the
        /// grid's first sort expression differs from the settings. A direction string other than
        /// "Ascending" or "Descending" maps to no sort order.
        /// </summary>
        private void SortGridView(bool isForced) {
            if (!IsSortChanged(isForced)) {
                return;
            }

            switch (GlobalSettings.Settings.GridSortingDirection) {
                case "Ascending":
                    AddSortExpression(RadSortOrder.Ascending);
                    break;

                case "Descending":
                    AddSortExpression(RadSortOrder.Descending);
                    break;

                default:
                    AddSortExpression(RadSortOrder.None);
                    break;
            }
        }

        /// <summary>
        /// Any exception from adding the stored field name, such as a name the grid rejects, is
        /// ignored.
        /// </summary>
        private void AddSortExpression(RadSortOrder sortOrder) {
            var fieldname = GlobalSettings.Settings.GridSorting;
            try {
                radGridView1.MasterGridViewTemplate.SortExpressions.Add(fieldname, sortOrder);
            }
            catch (Exception) {
                //ignored
            }
        }

        /// <summary>
        /// Compares the grid's first sort expression with the saved field and direction. Example:
        /// grid sorted on "Name" ascending while settings hold "Name" and "Descending" gives true.
        /// With no sort expression on the grid it gives false unless forced.
        /// </summary>
        private bool IsSortChanged(bool isForced) {
            if (isForced) {
                return true;
            }

            var sort = radGridView1?.MasterGridViewTemplate?.SortExpressions.FirstOrDefault();
            if (sort == null) {
                return false;
            }

            if (sort.FieldName != GlobalSettings.Settings.GridSorting) {
                return true;
            }

            switch (sort.SortOrder) {
                case RadSortOrder.Ascending:
                    return GlobalSettings.Settings.GridSortingDirection != "Ascending";

                case RadSortOrder.Descending:
                    return GlobalSettings.Settings.GridSortingDirection != "Descending";

                default:
                    return GlobalSettings.Settings.GridSortingDirection != "None";
            }
        }

        /// <summary>
        /// Shades the secondary value and unit cells so they stand apart from the primary columns;
        /// only cells whose back colour is plain white are changed.
        /// </summary>
        private void radGridView1_CellFormatting(object sender, CellFormattingEventArgs e) {
            var dataColumn = e.CellElement.ColumnInfo as GridViewDataColumn;
            if (dataColumn == null)
                return;

            if (!(dataColumn.UniqueName == "SecondaryValue" || dataColumn.UniqueName == "SecondaryUnit"))
                return;

            if (e.CellElement.BackColor != Color.White)
                return;

            e.CellElement.DrawFill = true;
            e.CellElement.NumberOfColors = 1;
            e.CellElement.BackColor = Color.WhiteSmoke;
        }

        /// <summary>
        /// Colours a whole row from its hidden StateForUI column. Read errors, errors from the
        /// meter and values not matching the format get dark red, dirty and rewrite rows medium
        /// grey, rows not readable by rights light grey, and write errors red on black.
        /// </summary>
        private void radGridView1_RowFormatting(object sender, RowFormattingEventArgs e) {
            var rowInfo = e.RowElement.RowInfo as GridViewDataRowInfo;
            try {
                // The colours are reset first so a row element shown before for another row does
                // not keep that row's colours; states not listed in the switch then show with
                // default colours.
                e.RowElement.ResetValue(VisualElement.BackColorProperty);
                e.RowElement.ResetValue(VisualElement.ForeColorProperty);
                var state = rowInfo?.Cells["StateForUI"]?.Value as string;
                if (state == null) {
                    return;
                }

                // Any failure while reading the state or colouring is ignored below and leaves the
                // row with its reset colours.
                e.RowElement.Shape = new RoundRectShape(2);
                // StateForUI is the state's ToString(), which may give any alias of the value, so the
                // text is parsed back and compared by value.
                switch ((UTEnums.MeterObjectValueStates)UTEnums.StringToEnum(typeof(UTEnums.MeterObjectValueStates), state)) {
                    case UTEnums.MeterObjectValueStates.readError:
                        e.RowElement.BackColor = Color.FromArgb(183, 0, 0);
                        e.RowElement.ForeColor = Color.Gainsboro;
                        break;

                    case UTEnums.MeterObjectValueStates.dirty:
                        e.RowElement.BackColor = GlobalSettings.MediumGrey;
                        e.RowElement.ForeColor = Color.White;
                        break;

                    case UTEnums.MeterObjectValueStates.readErrorFromMeter:
                        e.RowElement.BackColor = Color.FromArgb(183, 0, 0);
                        e.RowElement.ForeColor = Color.Gainsboro;
                        break;

                    case UTEnums.MeterObjectValueStates.notReadableByRights:
                        e.RowElement.BackColor = GlobalSettings.LightGrey;
                        e.RowElement.ForeColor = Color.Black;
                        break;

                    case UTEnums.MeterObjectValueStates.receivedValueNotAccordingFormat:
                        e.RowElement.BackColor = Color.FromArgb(183, 0, 0);
                        e.RowElement.ForeColor = Color.Gainsboro;
                        break;

                    case UTEnums.MeterObjectValueStates.writeError:
                        e.RowElement.BackColor = Color.Black;
                        e.RowElement.ForeColor = Color.Red;
                        break;

                    case UTEnums.MeterObjectValueStates.rewrite:
                        e.RowElement.BackColor = GlobalSettings.MediumGrey;
                        e.RowElement.ForeColor = Color.White;
                        break;
                }
            }
            catch {
                // ignored
            }
        }

        /// <summary>
        /// Saves the grid's current sort to the settings whenever the user changes it. With no sort
        /// expression the stored sort falls back to field "Code" with direction "None"; otherwise
        /// only the first expression is stored.
        /// </summary>
        private void radGridView1_SortChanged(object sender, GridViewCollectionChangedEventArgs e) {
            if (!(radGridView1?.MasterGridViewTemplate?.SortExpressions.Count > 0)) {
                GlobalSettings.Settings.GridSorting = "Code";
                GlobalSettings.Settings.GridSortingDirection = "None";
            }
            else {
                var currentSort = radGridView1?.MasterGridViewTemplate?.SortExpressions.First();
                GlobalSettings.Settings.GridSorting = currentSort.FieldName;

                switch (currentSort.SortOrder) {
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

            // After saving, the settings match the grid, so this call normally finds no change and
            // adds nothing.
            SortGridView(false);
        }

        /// <summary>
        /// Rebinds the grid, sizes its columns and reapplies the saved sort, then updates the Write
        /// All button. Layout and updates are suspended while rebinding so the grid redraws once.
        /// </summary>
        private void BuildScreen() {
            if (MeterObjectValueList == null)
                return;

            if (MeterObjectValueList.Count > 0) {
                radGridView1.SuspendUpdate();
                radGridView1.SuspendLayout();

                radGridView1.DataSource = new List<MeterObjectValue>();
                radGridView1.DataSource = MeterObjectValueList;

                SetColumnProperties();
                SortGridView(true);

                radGridView1.ResumeLayout();
                radGridView1.ResumeUpdate();
            }

            // Write All stays available while any object is Dirty or ReWrite, or when the last
            // write run reported a failure; the failure flag is cleared after one use.
            var dirty = MeterObjectValueList.Any(mov =>
                mov.State == UTEnums.MeterObjectValueStates.Dirty ||
                mov.State == UTEnums.MeterObjectValueStates.ReWrite);
            MeterSession.DataHasChanged();
            btnWriteAll.Enabled = dirty || writeError;
            writeError = false;
        }

        /// <summary>
        /// Sets column visibility from the settings and gives every visible column except
        /// UpdateSource an equal minimum width. The status column is fixed at 50 pixels.
        /// </summary>
        private void SetColumnProperties() {
            if (radGridView1?.MasterGridViewTemplate?.Columns == null)
                return;

            int editColumnWidth = 50;
            foreach (var column in radGridView1.MasterGridViewTemplate.Columns) {
                switch (column.UniqueName) {
                    case "UpdateSource":
                        column.MinWidth = editColumnWidth >= 0 ? editColumnWidth : 0;
                        column.MaxWidth = editColumnWidth < 0 ? 0 : editColumnWidth;
                        break;

                    case "StateForUI":
                        column.IsVisible = false;
                        break;

                    case "Code":
                        column.IsVisible = GlobalSettings.Settings.ShowObisCode;
                        break;

                    case "Category":
                        column.IsVisible = GlobalSettings.Settings.Sorting == UTSettings.SortingType.Alphabetical;
                        break;
                }
            }

            // Counts the visible data columns; the hidden StateForUI column and the fixed status
            // column are left out.
            var columnCount = radGridView1.MasterGridViewTemplate.Columns.Count(c => c.IsVisible && c.UniqueName != "UpdateSource");

            // workarround for weird gridview bug [GUI-45] Voor het sorteren was het nodig om een ander workarround te gebruiken. [GUI-209]
            var isCategorizedSort = GlobalSettings.Settings.Sorting == UTSettings.SortingType.Catogorized;

            // Rows are taken as 20 pixels high to judge whether a vertical scroll bar shows, and
            // 19 pixels are kept free for it and for group indentation.
            var fullRowCount = radGridView1.Rows.Count * 20;

            var scrollBarVisible = fullRowCount >= radGridView1.Height;

            var restWidthForColumns = columnCount - 1;

            // Example: width 447 in categorized view with 15 rows (300 ≥ height 232, so a scroll
            // bar) and 5 visible columns gives 447 − 19 − 19 − 4 = 405, and each column gets (405
            // − 50) / 5 = 71 pixels minimum.
            var restWidth = (radGridView1.Width - (isCategorizedSort ? 19 : 0) - (scrollBarVisible ? 19 : 0)) - restWidthForColumns;

            // end workarround

            foreach (var column in radGridView1.MasterGridViewTemplate.Columns.Where(c => c.IsVisible && c.UniqueName != "UpdateSource")) {
                // A width too small for the columns gives a negative value, which is clamped to 0.
                var calculatedValue = (restWidth - editColumnWidth) / columnCount;
                column.MinWidth = calculatedValue < 0 ? 0 : calculatedValue;
            }
        }

        /// <summary>
        /// Clears and re-adds the nine bound columns, so it can run again whenever the view
        /// changes. All columns are read only; values change only through the edit dialogs opened
        /// from CellClick. The unique names set here are what the formatting and column code switch
        /// on.
        /// </summary>
        private void InitGridViewColumns(bool showObisCodeColumn) {
            // initialize columns
            radGridView1.MasterGridViewTemplate.Columns.BeginUpdate();
            // Clearing first keeps repeated calls from adding the columns twice.
            radGridView1.MasterGridViewTemplate.Columns.Clear();
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("UpdateSource"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Category"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Code"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Name"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("StateForUI"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Value"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("Unit"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("SecondaryValue"));
            radGridView1.MasterGridViewTemplate.Columns.Add(new GridViewTextBoxColumn("SecondaryUnit"));
            
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("UpdateSource").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("UpdateSource").UniqueName = "UpdateSource";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("UpdateSource").HeaderText = TextDataControls.columnStatus;

            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Name").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Name").UniqueName = "Name";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Name").HeaderText = TextDataControls.columnName;

            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Code").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Code").UniqueName = "Code";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Code").HeaderText = TextDataControls.columnCode;
            // Category visibility is left for the sort view code and SetColumnProperties.
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Code").IsVisible = showObisCodeColumn;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Category").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Category").UniqueName = "Category";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Category").HeaderText = TextDataControls.columnCategory;

            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Value").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Value").UniqueName = "Value";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Value").HeaderText = TextDataControls.columnValue;

            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Unit").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Unit").UniqueName = "Unit";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Unit").HeaderText = TextDataControls.columnUnit;

            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("SecondaryValue").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("SecondaryValue").UniqueName = "SecondaryValue";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("SecondaryValue").HeaderText = TextDataControls.ColumnSecondaryValue;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("SecondaryUnit").ReadOnly = true;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("SecondaryUnit").UniqueName = "SecondaryUnit";
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("SecondaryUnit").HeaderText = TextDataControls.ColumnSecondaryUnit;



            // StateForUI stays hidden; RowFormatting reads it to pick the row colours.
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("StateForUI").IsVisible = false;
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("StateForUI").UniqueName = "StateForUI";


            radGridView1.MasterGridViewTemplate.Columns.EndUpdate();
        }

        /// <summary>
        /// Rebuilding the columns drops their state, so the control is rebuilt right after.
        /// </summary>
        private void ToggleView_ObisCode(bool showObisCode) {
            InitGridViewColumns(showObisCode);
            UpdateControl();
        }

        /// <summary>
        /// Switches between a flat list and a list grouped by category. Columns are rebuilt,
        /// grouping cleared, and in category view one group expression on Category is added; the
        /// saved sort is then reapplied.
        /// </summary>
        private void ToggleView_Alphabet_Catogorized(bool showAlphabetical) {

            radGridView1.SuspendUpdate();
            radGridView1.SuspendLayout();

            InitGridViewColumns(GlobalSettings.Settings.ShowObisCode);
            radGridView1.MasterGridViewTemplate.GroupByExpressions.BeginUpdate();
            radGridView1.MasterGridViewTemplate.GroupByExpressions.Clear();
            if (!showAlphabetical) {
                // FormatString "{0}: {1}" puts the header text and the category value in each
                // group row.
                var fieldCategory = new GridGroupByField {
                    FieldName = "Category",
                    HeaderText = "Category",
                    FormatString = "{0}: {1}"
                };

                var expression = new GridGroupByExpression();
                expression.GroupByFields.Add(fieldCategory);
                expression.SelectFields.Add(fieldCategory);
                radGridView1.MasterGridViewTemplate.GroupByExpressions.BeginUpdate();
                radGridView1.MasterGridViewTemplate.GroupByExpressions.Clear();
                radGridView1.MasterGridViewTemplate.GroupByExpressions.Add(expression);
                radGridView1.MasterGridViewTemplate.GroupByExpressions.EndUpdate();
            }
            radGridView1.MasterGridViewTemplate.GroupByExpressions.EndUpdate();

            SortGridView(false);
            // In category view the category shows in the group rows, so its column is hidden.
            radGridView1.MasterGridViewTemplate.Columns.FindByDataField("Category").IsVisible = showAlphabetical;

            UpdateControl();
            radGridView1.ResumeLayout();
            radGridView1.ResumeUpdate();

            // The handler is detached while Checked is set, because setting it would raise
            // CheckedChanged and call this method again.
            rbCategory.CheckedChanged -= rbCategory_CheckedChanged;
            rbCategory.Checked = !showAlphabetical;
            rbCategory.CheckedChanged += rbCategory_CheckedChanged;
        }

        /// <summary>
        /// Starts reading the object at position i: steps the progress bar, attaches the result
        /// handlers, and passes true as the last argument only for the final object in the list.
        /// </summary>
        private void ReadAllMOV(int i) {
            AdvanceProgressbar();
            ReadableMeterObjectValueList[i].ValueRead += KeyValueDataControl_ValueRead;
            ReadableMeterObjectValueList[i].ReadError += KeyValueDataControl_ReadError;
            MeterSession.Read(ReadableMeterObjectValueList[i], (i == ReadableMeterObjectValueList.Count - 1));
        }

        /// <summary>
        /// Count must be above zero; both callers check this. Step is integer: 4 objects give 25
        /// per step, 3 give 33, so the bar ends at 99.
        /// </summary>
        private void InitProgressBar(int count) {
            progressBar1.Visible = true;
            progressBar1.Value = 0;
            progressBar1.Step = 100 / count;
            EnableUI(false);
        }

        private void InitActionLabel(string text) {
            lblAction.Visible = true;
            lblAction.Text = text;
        }

        /// <summary>
        /// Locks the help box, buttons and grid while a read or write runs.
        /// </summary>
        private void EnableUI(bool enabled) {
            tbContextHelp.Enabled = enabled;
            btnReadAll.Enabled = enabled;
            btnWriteAll.Enabled = enabled;
            radGridView1.Enabled = enabled;
        }

        private delegate void UICallback();

        /// <summary>
        /// Result callbacks may arrive off the UI thread; when InvokeRequired the same method is
        /// run again through Invoke on the control's thread.
        /// </summary>
        private void StopProgressBar() {
            if (progressBar1.InvokeRequired) {
                var d = new UICallback(StopProgressBar);
                Invoke(d);
                return;
            }
            progressBar1.Visible = false;
            EnableUI(true);
        }

        private void HideActionLabel() {
            if (lblAction.InvokeRequired) {
                var d = new UICallback(HideActionLabel);
                Invoke(d);
                return;
            }
            lblAction.Visible = false;
        }

        /// <summary>
        /// Only detaches this handler from the object being read; moving to the next object is left
        /// to KeyValueDataControl_ValueRead.
        /// </summary>
        private void KeyValueDataControl_ReadError(ErrorObject e) {
            ReadableMeterObjectValueList[index].ReadError -= KeyValueDataControl_ReadError;
        }

        /// <summary>
        /// Drives the read sequence: detaches the handlers of the current object, then reads the
        /// next one or ends the run. On a broken connection the current and all later objects are
        /// marked as read errors, the run is ended and the session disconnected. Example: 10
        /// objects, break at index 3, so objects 3 to 9 are marked.
        /// </summary>
        private void KeyValueDataControl_ValueRead(ReadOrWriteResult result) {
            ReadableMeterObjectValueList[index].ReadError -= KeyValueDataControl_ReadError;
            ReadableMeterObjectValueList[index].ValueRead -= KeyValueDataControl_ValueRead;
            if (result == ReadOrWriteResult.ConnectionBroken) {
                OnShowErrorWindow(TextMainForm.ConnectionLostWhileReadingData, TextMainForm.Error);
                while (index < ReadableMeterObjectValueList.Count) {
                    ReadableMeterObjectValueList[index].ErrorMessage = "Entry has not been read, due to lost connection";
                    ReadableMeterObjectValueList[index].State = UTEnums.MeterObjectValueStates.ReadErrorGotFromMeter;
                    index++;
                }
                StopProgressBar();
                HideActionLabel();
                index = 0;
                UpdateControl();
                MeterSession.Disconnect();
               
            }
            else {
                if (index < ReadableMeterObjectValueList.Count - 1) {
                    // A failed read while the mode C password is flagged as incorrect stops the
                    // whole run instead of moving on.
                    if (result == ReadOrWriteResult.Failed && MeterSession.ModeCPasswordIncorrect) {
                        HandleIncorrectModeCPassword();
                    }
                    else {
                        index++;
                        ReadAllMOV(index);
                    }
                }
                else {
                    if (result == ReadOrWriteResult.Failed && MeterSession.ModeCPasswordIncorrect) {
                        HandleIncorrectModeCPassword();
                    }
                    else {
                        // After the last read, formulas are filled with the new values before the
                        // screen is rebuilt.
                        FillInFormulas(MeterObjectValueList);
                        StopProgressBar();
                        HideActionLabel();
                        index = 0;
                        UpdateControl();
                        MeterSession.DataHasChanged();
                    }
                }
            }
        }


        /// <summary>
        /// The flag is cleared first, the run ended, every readable object marked with an error,
        /// and then the session is told about the wrong password.
        /// </summary>
        private void HandleIncorrectModeCPassword() {
            MeterSession.ModeCPasswordIncorrect = false;
            StopProgressBar();
            HideActionLabel();
            ShowAllObjectsInErrorState();
            index = 0;
            UpdateControl();
            MeterSession.ModeCPasswordIsIncorrect();
        }

        /// <summary>
        /// Marks every readable object as ReadErrorGotFromMeter. The message comes from the error
        /// entry "ERROR" unless its description is empty or its caption is "unknown error" in any
        /// letter case; then the wrong password text is used.
        /// </summary>
        private void ShowAllObjectsInErrorState() {
            foreach (var mov in ReadableMeterObjectValueList) {
                var err = ErrorList.Instance.GetErrorById("ERROR");
                if (String.IsNullOrEmpty(err.Description) || err.Caption.ToLower() == "unknown error") {
                    mov.ErrorMessage = TextMainForm.ModeCPasswordIncorrect;
                }
                else {
                    mov.ErrorMessage = err.Description;
                }
                mov.State = UTEnums.MeterObjectValueStates.ReadErrorGotFromMeter;
            }
        }

        private void AdvanceProgressbar() {
            if (progressBar1.InvokeRequired) {
                var d = new UICallback(AdvanceProgressbar);
                Invoke(d);
                return;
            }
            progressBar1.PerformStep();
        }

        /// <summary>
        /// Rebuilds the screen on the UI thread, marshalling through Invoke when called from
        /// another thread.
        /// </summary>
        private void UpdateControl() {
            if (radGridView1.InvokeRequired) {
                var d = new UICallback(BuildScreen);
                Invoke(d);
                return;
            }
            BuildScreen();
        }

        #region Read

        /// <summary>
        /// Resets the position, locks the UI and reads the first readable object; the callbacks
        /// read the rest.
        /// </summary>
        private void StartRead() {
            index = 0;
            InitProgressBar(ReadableMeterObjectValueList.Count);
            InitActionLabel(TextDataControls.lblActionReadValues);
            ReadAllMOV(index);
        }

        /// <summary>
        /// Builds a new readable list from the full list each time, and marks every object that
        /// can't be read as NotReadable so its row and help text show that.
        /// </summary>
        private void DetectReadableMeterObjectValues() {
            ReadableMeterObjectValueList = new List<MeterObjectValue>();
            foreach (MeterObjectValue movValue in MeterObjectValueList) {
                if (movValue.IsReadable) {
                    ReadableMeterObjectValueList.Add(movValue);
                }
                else {
                    movValue.State = UTEnums.MeterObjectValueStates.NotReadable;
                }
            }
        }

        /// <summary>
        /// Fills every object's formulas by replacing each "$Code$" marker with the current value
        /// of the object having that code. Example: formula "$A$ * 10" and an object with code "A"
        /// and value "3" give "3 * 10". The filled text starts from the unfilled formula each time,
        /// so values from earlier runs are not kept. Each loop is O(n²) over the list.
        /// </summary>
        private void FillInFormulas(List<MeterObjectValue> movList) {

            foreach (MeterObjectValue mov in movList) {
                mov.FilledInFormulaPrimToSec = mov.FormulaPrimToSec;
                mov.FilledInFormulaSecToPrim = mov.FormulaSecToPrim;
                foreach (MeterObjectValue movSubject in movList)
                {
                    // An exception for one pair, such as from a null formula, is swallowed and
                    // leaves that formula as it was so far.
                    try
                    {
                        if (mov.FormulaPrimToSec.Contains(movSubject.Code))
                        {
                            mov.FilledInFormulaPrimToSec = mov.FilledInFormulaPrimToSec.Replace("$" + movSubject.Code + "$", movSubject.Value);
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (mov.FormulaSecToPrim.Contains(movSubject.Code))
                        {
                            mov.FilledInFormulaSecToPrim = mov.FilledInFormulaSecToPrim.Replace("$" + movSubject.Code + "$", movSubject.Value);
                        }
                    }
                    catch
                    {
                    }
                }

            }
        }

        #endregion Read

        private delegate void SetTextCallback(string text, Control ctrl);

        /// <summary>
        /// Sets a control's text, marshalling through Invoke when called off the UI thread.
        /// </summary>
        private void SetText(string text, Control ctrl) {
            if (ctrl.InvokeRequired) {
                var d = new SetTextCallback(SetText);
                Invoke(d, new object[] {text, ctrl});
            }
            else {
                ctrl.Text = text;
            }
        }

        #region eventhandlers

        /// <summary>
        /// Puts the selected object's description in the help box and, for error states, shows the
        /// error help. Group header rows and rows without a bound item are skipped.
        /// </summary>
        private void radGridView1_CurrentRowChanged(object sender, CurrentRowChangedEventArgs e) {
            if (e?.CurrentRow?.DataBoundItem == null)
            {
                return;
            }

            if (e?.CurrentRow?.RowElementType?.FullName == "Telerik.WinControls.UI.GridGroupHeaderElement")
                return;

            var movValue = e?.CurrentRow?.DataBoundItem as MeterObjectValue;
            if (movValue == null)
                return;

            SetText(movValue.Description, tbContextHelp);
            switch (movValue.State) {
                case UTEnums.MeterObjectValueStates.WriteError:
                case UTEnums.MeterObjectValueStates.ReadError:
                    ShowValueReadOnlyHelp(movValue);
                    return;

                case UTEnums.MeterObjectValueStates.Clean:
                case UTEnums.MeterObjectValueStates.Unknown:
                case UTEnums.MeterObjectValueStates.Dirty:
                case UTEnums.MeterObjectValueStates.Read:
                case UTEnums.MeterObjectValueStates.ReWrite:
                case UTEnums.MeterObjectValueStates.Saved:
                case UTEnums.MeterObjectValueStates.ValueEntered:
                case UTEnums.MeterObjectValueStates.NotReadable:
                    break;

                case UTEnums.MeterObjectValueStates.ReadErrorGotFromMeter:
                case UTEnums.MeterObjectValueStates.ReceivedValueNotAccordingFormat:
                    ShowValueReadOnlyHelp(movValue);
                    break;
            }
        }

        /// <summary>
        /// A click on the Value cell opens the edit dialog; a click on SecondaryValue does so only
        /// for integer and fixed-point objects, with focus on the secondary field. Clicks on
        /// headers (negative index) are ignored.
        /// </summary>
        private void radGridView1_CellClick(object sender, GridViewCellEventArgs e) {
            try {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) {
                    return;
                }
                
                var cellChosen = radGridView1.Rows[e.RowIndex]?.Cells[e.ColumnIndex];
                if (cellChosen?.RowInfo?.DataBoundItem == null)
                    return;

                if (cellChosen.ColumnInfo.IsBoundToFieldName("Value")) {
                    var value = (MeterObjectValue)cellChosen.RowInfo.DataBoundItem;
                    HandleMeterObjectValueEditRequest(value);
                }
                else if (cellChosen.ColumnInfo.IsBoundToFieldName("SecondaryValue")) {
                    var value = (MeterObjectValue)cellChosen.RowInfo.DataBoundItem;
                    if (value is MeterObjectIntegerValue || value is MeterObjectFixedPointValue) {
                        HandleMeterObjectValueEditRequest(value,true);
                    }
                }
            }
            catch (NullReferenceException) {
                // sometimes get clicked on an invalid row
            }
        }


        private void HandleMeterObjectValueEditRequest(MeterObjectValue meterObjectValue) {
            HandleMeterObjectValueEditRequest(meterObjectValue, false);
        }

        /// <summary>
        /// Decides what a click on a writable value does: a value already marked ReWrite shows
        /// help, a scheduler value opens its screen, and other values open the dialog. A readable
        /// value whose ReadBeginTime is still DateTime.MinValue must be read first; a value that
        /// can't be read opens directly. Values that aren't writable show read-only help.
        /// </summary>
        private void HandleMeterObjectValueEditRequest(MeterObjectValue meterObjectValue, bool isSecondary) {
            if (meterObjectValue.IsWriteable) {
                if (meterObjectValue.State == UTEnums.MeterObjectValueStates.ReWrite) {
                    ShowValueRewriteHelp(meterObjectValue);
                } else {
                    if (meterObjectValue is MeterObjectSchedulerValue) {
                        ShowEditSchedulerScreen(meterObjectValue);
                    } else {
                        if (meterObjectValue.ReadBeginTime == DateTime.MinValue) {
                            if (!meterObjectValue.IsReadable) {
                                ShowEditControl(meterObjectValue, isSecondary);
                            } else ShowDataMustBeReadFirstHelp(meterObjectValue);
                        } else {
                            ShowEditControl(meterObjectValue, isSecondary);
                        }
                    }
                }
            } else {
                ShowValueReadOnlyHelp(meterObjectValue);
            }
        }

        /// <summary>
        /// Only refreshes the screen here; derived controls can override it.
        /// </summary>
        protected virtual void ShowEditSchedulerScreen(MeterObjectValue value) {
            UpdateControl();
        }

        /// <summary>
        /// Shows the dialog modally, then refills the formulas with the possibly edited value and
        /// rebuilds the screen.
        /// </summary>
        private void ShowEditControl(MeterObjectValue meterObjectValue, bool isSecondary) {
            var def = CreateDataEditForm(meterObjectValue);
            SelectSecondaryValue(isSecondary, def);
            def.ShowDialog();
            FillInFormulas(MeterObjectValueList);
            UpdateControl();
        }

        /// <summary>
        /// Only the integer and fixed-point dialogs have a secondary field to focus.
        /// </summary>
        private static void SelectSecondaryValue(bool isSecondary, DataEditForm def) {
            if (!isSecondary)
                return;

            if (def is DataEditIntForm) {
                (def as DataEditIntForm).SetFocusOnSecondaryValue();
            }
            else if (def is DataEditFixedPointForm) {
                (def as DataEditFixedPointForm).SetFocusOnSecondaryValue();
            }
        }

        /// <summary>
        /// A double click on a writable row toggles whether it is to be written: ReWrite to Saved,
        /// Saved or Read to ReWrite, Dirty to ValueEntered and back. Read-only rows show help.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e) {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) {
                return;
            }
            var cellChosen = radGridView1?.Rows[e.RowIndex]?.Cells[e.ColumnIndex];
            var mov = cellChosen?.RowInfo?.DataBoundItem as MeterObjectValue;

            if (mov == null)
                return;

            if (mov.IsWriteable) {
                // The clean check runs first; the states it sets (Saved, ReWrite) are not matched
                // by the dirty check, so one double click changes the state once.
                CheckCleanStates(mov);

                CheckDirtyStates(mov);
            } else {
                ShowValueReadOnlyHelp(mov);
            }
        }

        private void CheckCleanStates(MeterObjectValue mov) {
            switch (mov.State) {
                case UTEnums.MeterObjectValueStates.ReWrite:
                    mov.State = UTEnums.MeterObjectValueStates.Saved;
                    UpdateControl();
                    break;

                case UTEnums.MeterObjectValueStates.Saved:
                case UTEnums.MeterObjectValueStates.Read:
                    mov.UpdateSource = TextStatus.manual;
                    mov.State = UTEnums.MeterObjectValueStates.ReWrite;
                    UpdateControl();
                    break;
            }
        }

        private void CheckDirtyStates(MeterObjectValue mov) {
            switch (mov.State) {
                case UTEnums.MeterObjectValueStates.Dirty:
                    mov.State = UTEnums.MeterObjectValueStates.ValueEntered;
                    mov.UpdateSource = mov.UpdateSource;
                    UpdateControl();
                    break;

                case UTEnums.MeterObjectValueStates.ValueEntered:
                    mov.State = UTEnums.MeterObjectValueStates.Dirty;
                    UpdateControl();
                    break;
            }
        }

        #endregion eventhandlers

        /// <summary>
        /// Picks the edit dialog from the object's VarType. Types without a dialog show an error,
        /// and a plain DataEditForm is returned so the caller always gets a form to show.
        /// </summary>
        private DataEditForm CreateDataEditForm(MeterObjectValue mov) {
            DataEditForm def = null;
            switch (UTEnums.StringToEnum(typeof (UTEnums.MoTypes), mov.VarType)) {
                case UTEnums.MoTypes.Date:
                case UTEnums.MoTypes.OldDate:
                    def = new DataEditDateForm(mov, false);
                    break;

                case UTEnums.MoTypes.DateTime:
                    OnShowErrorWindow(TextMainForm.TypeNotSupported, TextMainForm.Error);
                    break;

                // A number with an enumeration has no parsed format; its texts are chosen in the
                // text dialog, as for a text value.
                case UTEnums.MoTypes.FloatingPoint:
                    // A value with an enumeration opens the text dialog; otherwise the numeric
                    // dialog.
                    def = mov.Enumeration != null ? (DataEditForm)new DataEditStringForm(mov, true) : new DataEditFixedPointForm(mov);
                    break;

                case UTEnums.MoTypes.Integer:
                    def = mov.Enumeration != null ? (DataEditForm)new DataEditStringForm(mov, true) : new DataEditIntForm(mov);
                    break;

                case UTEnums.MoTypes.String:
                    def = new DataEditStringForm(mov, true);
                    break;

                case UTEnums.MoTypes.Unsigned:
                    def = new DataEditStringForm(mov, false);
                    break;

                case UTEnums.MoTypes.OctetString:
                case UTEnums.MoTypes.OldTime:
                    def = new DataEditDateForm(mov, true);
                    break;

                // Kinds without a dialog (bit fields, loggers, scheduler, billing data) are not
                // supported here.
                default:
                    OnShowErrorWindow(TextMainForm.TypeNotSupported, TextMainForm.Error);
                    break;
            }
            return def ?? new DataEditForm();
        }

        #region click eventhandlers

        /// <summary>
        /// Rebuilds the screen, refreshes the readable list, and starts a read only when there is
        /// something readable.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e) {
            UpdateControl();
            DetectReadableMeterObjectValues();
            if (ReadableMeterObjectValueList.Count > 0) {
                StartRead();
            }
        }

        /// <summary>
        /// Collects the objects marked Dirty, WriteError or ReWrite and writes them one at a time;
        /// with none, nothing starts.
        /// </summary>
        private void btnWriteAll_Click(object sender, EventArgs e) {
            DirtyMeterObjectValueList = new List<MeterObjectValue>();
            foreach (MeterObjectValue movValue in MeterObjectValueList) {
                if (movValue.State == UTEnums.MeterObjectValueStates.Dirty
                    || movValue.State == UTEnums.MeterObjectValueStates.WriteError
                    || movValue.State == UTEnums.MeterObjectValueStates.ReWrite) {
                    DirtyMeterObjectValueList.Add(movValue);
                }
            }

            index = 0;
            if (DirtyMeterObjectValueList.Count > 0) {
                InitProgressBar(DirtyMeterObjectValueList.Count);
                InitActionLabel(TextDataControls.lblActionWriteValues);
                WriteAllMOV();
            }
        }

        #endregion click eventhandlers

        /// <summary>
        /// Writes the object at index, passing true as the second argument only for the last one;
        /// objects that can't be read get an extra true argument. When index has passed the end,
        /// the run is ended and the session told the data changed.
        /// </summary>
        private void WriteAllMOV() {
            if (index < DirtyMeterObjectValueList.Count - 1) {
                DirtyMeterObjectValueList[index].ValueWritten += KeyValueDataControl_ValueWritten;
                if (!DirtyMeterObjectValueList[index].IsReadable) {
                    MeterSession.Write(DirtyMeterObjectValueList[index], false, true);
                } else {
                    MeterSession.Write(DirtyMeterObjectValueList[index], false);
                }
            } else if (index == DirtyMeterObjectValueList.Count - 1) {
                DirtyMeterObjectValueList[index].ValueWritten += KeyValueDataControl_ValueWritten;
                if (!DirtyMeterObjectValueList[index].IsReadable) {
                    MeterSession.Write(DirtyMeterObjectValueList[index], true, true);
                } else {
                    MeterSession.Write(DirtyMeterObjectValueList[index], true);
                }
            } else {
                index = 0;
                StopProgressBar();
                HideActionLabel();
                MeterSession.DataHasChanged();
            }
        }

        /// <summary>
        /// Drives the write sequence: detaches the handler of the object just written, updates the
        /// screen, and moves to the next write. A failure sets writeError for the next rebuild.
        /// </summary>
        private void KeyValueDataControl_ValueWritten(bool success) {
            DirtyMeterObjectValueList[index].ValueWritten -= KeyValueDataControl_ValueWritten;
            AdvanceProgressbar();
            UpdateControl();

            index++;
            WriteAllMOV();

            if (!success) {
                writeError = true;
            } else if (!DirtyMeterObjectValueList.Any(mov => mov.State == UTEnums.MeterObjectValueStates.WriteError)) {
                // Invoke is used because the callback may arrive off the UI thread.
                btnWriteAll.Invoke(new Action(() => { btnWriteAll.Enabled = false; }));
            }
        }

        #region edit eventhandlers

        /// <summary>
        /// Replaces the help text with a message about the write already chosen for this value and
        /// restores it after the delay.
        /// </summary>
        private void ShowValueRewriteHelp(MeterObjectValue mov) {
            previousText = tbContextHelp.Text;
            pictureBox1.Image = Resources.UTHelp;

            switch (mov.State) {
                case UTEnums.MeterObjectValueStates.ReWrite:
                    tbContextHelp.Text = TextDataControls.txtAlreadyAutomaticWriteSelected;
                    break;

                case UTEnums.MeterObjectValueStates.Dirty:
                    tbContextHelp.Text = TextDataControls.txtAlreadyManualWriteSelected;
                    break;
            }
            ShowPreviousInformationAfterDelay();
        }

        /// <summary>
        /// Restores the saved help text 5000 ms (5 seconds) later through timer_TickToolTip.
        /// </summary>
        private void ShowPreviousInformationAfterDelay() {
            timer.Interval = 5000;
            timer.Tick += timer_TickToolTip;
            timer.Start();
        }

        private void ShowDataMustBeReadFirstHelp(MeterObjectValue mov) {
            previousText = tbContextHelp.Text;
            pictureBox1.Image = Resources.UTError;
            tbContextHelp.Text = TextDataControls.txtReadRequired;
            ShowPreviousInformationAfterDelay();
        }

        /// <summary>
        /// Shows why the value can't be edited, with an icon. Write errors and errors from the
        /// meter get the stored error message on a new line after "Error info: "; for a format
        /// error the text depends on whether the format info itself is valid.
        /// </summary>
        private void ShowValueReadOnlyHelp(MeterObjectValue mov) {
            var textLine = "\r\nError info: ";
            previousText = tbContextHelp.Text;
            switch (mov.State) {
                case UTEnums.MeterObjectValueStates.WriteError:
                    pictureBox1.Image = Resources.UTError;
                    tbContextHelp.Text = TextDataControls.txtWriteError;
                    tbContextHelp.Text += textLine;
                    tbContextHelp.Text += mov.ErrorMessage;
                    break;

                case UTEnums.MeterObjectValueStates.ReadError:
                    pictureBox1.Image = Resources.UTError;
                    tbContextHelp.Text = TextDataControls.txtReadError;
                    break;

                case UTEnums.MeterObjectValueStates.ReadErrorGotFromMeter:
                    pictureBox1.Image = Resources.UTError;
                    tbContextHelp.Text = TextDataControls.txtReadErrorFromMeter;
                    tbContextHelp.Text += textLine;
                    tbContextHelp.Text += mov.ErrorMessage;
                    break;

                case UTEnums.MeterObjectValueStates.NotReadable:
                    pictureBox1.Image = Resources.UTHelp;
                    tbContextHelp.Text = TextDataControls.txtWriteOnly;
                    break;

                case UTEnums.MeterObjectValueStates.ReceivedValueNotAccordingFormat:
                    pictureBox1.Image = Resources.UTError;
                    tbContextHelp.Text = mov.FormatInfo.IsValid ? TextDataControls.txtReadOnlyDueToFormatError : TextDataControls.txtReadOnlyDueToInvalidFormat;
                    break;

                default:
                    tbContextHelp.Text = TextDataControls.txtReadOnly;
                    pictureBox1.Image = Resources.UTHelp;
                    break;
            }

            ShowPreviousInformationAfterDelay();
        }

        /// <summary>
        /// Stops the timer so the message is restored once, then puts back the saved text and
        /// clears the icon.
        /// </summary>
        private void timer_TickToolTip(object sender, EventArgs e) {
            timer.Stop();
            SetText(previousText, tbContextHelp);
            pictureBox1.Image = Resources.UTImageNone;
        }

        #endregion edit eventhandlers

        #region sorting and ObisCode options

        /// <summary>
        /// Saves the chosen view to the settings, then rebuilds the grid with or without category
        /// grouping.
        /// </summary>
        private void rbCategory_CheckedChanged(object sender, EventArgs e) {
            bool alphabetical = false;
            GlobalSettings.Settings.Sorting = rbCategory.Checked ? UTSettings.SortingType.Catogorized : UTSettings.SortingType.Alphabetical;
            GlobalSettings.UTUserSettings.Save();

            if (GlobalSettings.Settings.Sorting == UTSettings.SortingType.Alphabetical) alphabetical = true;

            ToggleView_Alphabet_Catogorized(alphabetical);
        }

        /// <summary>
        /// Saves the choice and rebuilds the columns so the code column shows or hides.
        /// </summary>
        private void cbHideObisCode_CheckedChanged(object sender, EventArgs e) {
            var showobis = cbShowObisCode.Checked;
            GlobalSettings.Settings.ShowObisCode = showobis;
            GlobalSettings.UTUserSettings.Save();

            ToggleView_ObisCode(showobis);
        }

        #endregion sorting, ObisCode options

        /// <summary>
        /// Fills the readable list on load so objects that can't be read are marked before the
        /// first read.
        /// </summary>
        private void KeyValueDataControl_Load(object sender, EventArgs e) {
            UpdateControl();
            DetectReadableMeterObjectValues();
        }

        private void KeyValueDataControl_Paint(object sender, PaintEventArgs e) {
        }

        /// <summary>
        /// Column widths depend on the grid size, so a resize rebuilds the screen.
        /// </summary>
        private void KeyValueDataControl_SizeChanged(object sender, EventArgs e) {
            UpdateControl();
        }

        public override void EnableControl(bool enable) {
            EnableUI(enable);
        }

        /// <summary>
        /// Called through the session event to end the visible progress state.
        /// </summary>
        protected override void meterSession_HideStatusControls() {
            HideActionLabel();
            StopProgressBar();
        }

        /// <summary>
        /// Detaches from the language change event so LocalizationManager.Instance no longer calls
        /// Translate on a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                LocalizationManager.Instance.LanguageChanged -= Translate;
            }
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the child controls and hooks their events; the grid theme is loaded
        /// from an embedded stylesheet, and AutoGenerateColumns is off so only the columns from
        /// InitGridViewColumns appear.
        /// </summary>
        private void InitializeComponent(bool ShowObisCode) {
            var themeSource = new ThemeSource();
            radThemeManager1 = new RadThemeManager();
            radGridView1 = new RadGridView();
            btnReadAll = new Button();
            tbContextHelp = new TextBox();
            btnWriteAll = new Button();
            btnRead = new Button();
            progressBar1 = new ProgressBar();
            panel1 = new Panel();
            lblSort = new Label();
            rbAlphabet = new RadioButton();
            rbCategory = new RadioButton();
            cbShowObisCode = new CheckBox();
            pictureBox1 = new PictureBox();
            lblAction = new Label();
            ((System.ComponentModel.ISupportInitialize)radGridView1).BeginInit();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // radThemeManager1
            // 
            themeSource.StorageType = ThemeStorageType.Resource;
            themeSource.ThemeLocation = "Fenrinor.UI.Resources.RadGridViewStylesheet.xml";
            radThemeManager1.LoadedThemes.AddRange(new ThemeSource[] { themeSource });
            // 
            // radGridView1
            // 
            radGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            radGridView1.DataMember = null;
            radGridView1.DataSource = null;
            radGridView1.EnableFiltering = false;
            radGridView1.Location = new Point(3, 0);
            radGridView1.MasterGridViewTemplate.AllowColumnRemove = false;
            radGridView1.MasterGridViewTemplate.AllowDragToGroup = false;
            radGridView1.MasterGridViewTemplate.AllowRowSelection = false;
            radGridView1.MasterGridViewTemplate.AutoGenerateColumns = false;
            radGridView1.MasterGridViewTemplate.ShowRowHeaderColumn = false;
            radGridView1.MasterGridViewTemplate.AllowColumnHeaderContextMenu = false;
            radGridView1.MasterGridViewTemplate.AllowCellContextMenu = false;
            radGridView1.MasterGridViewTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            radGridView1.Name = "radGridView1";
            radGridView1.RootElement.AccessibleDescription = "";
            radGridView1.ShowGroupPanel = false;
            radGridView1.Size = new Size(447, 232);
            radGridView1.SmallImageList = null;
            radGridView1.TabIndex = 0;
            radGridView1.Text = "radGridView1";
            radGridView1.ThemeName = "RadGridViewAldenexAndCylaren";
            radGridView1.MasterGridViewTemplate.AllowAddNewRow = false;
            radGridView1.MasterGridViewTemplate.AutoExpandGroups = true;
            radGridView1.CellClick += radGridView1_CellClick;
            radGridView1.CellDoubleClick += radGridView1_CellDoubleClick;
            radGridView1.CurrentRowChanged += radGridView1_CurrentRowChanged;
            radGridView1.SortChanged += radGridView1_SortChanged;
            radGridView1.CellFormatting += radGridView1_CellFormatting;
            radGridView1.RowFormatting += radGridView1_RowFormatting;
            // 
            // btnReadAll
            // 
            btnReadAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnReadAll.Location = new Point(371, 319);
            btnReadAll.Name = "btnReadAll";
            btnReadAll.Size = new Size(75, 23);
            btnReadAll.TabIndex = 1;
            btnReadAll.Text = "Read All";
            btnReadAll.UseVisualStyleBackColor = true;
            btnReadAll.Visible = false;
            // 
            // tbContextHelp
            // 
            tbContextHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbContextHelp.BackColor = Color.White;
            tbContextHelp.BorderStyle = BorderStyle.None;
            tbContextHelp.Location = new Point(3, 270);
            tbContextHelp.Multiline = true;
            tbContextHelp.Name = "tbContextHelp";
            tbContextHelp.ReadOnly = true;
            tbContextHelp.Size = new Size(403, 42);
            tbContextHelp.TabIndex = 2;
            // 
            // btnRead
            // 
            btnRead.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRead.Enabled = true;
            btnRead.Location = new Point(3, 318);
            btnRead.Name = "btnRead";
            btnRead.Size = new Size(75, 23);
            btnRead.TabIndex = 3;
            btnRead.Text = "Read";
            btnRead.UseVisualStyleBackColor = true;
            btnRead.Click += btnRead_Click;
            // 
            // btnWriteAll
            // 
            btnWriteAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnWriteAll.Enabled = false;
            btnWriteAll.Location = new Point(84, 318);
            btnWriteAll.Name = "btnWriteAll";
            btnWriteAll.Size = new Size(75, 23);
            btnWriteAll.TabIndex = 3;
            btnWriteAll.Text = "Write All";
            btnWriteAll.UseVisualStyleBackColor = true;
            btnWriteAll.Click += btnWriteAll_Click;
            // 
            // progressBar1
            // 
            progressBar1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            progressBar1.Location = new Point(306, 318);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(140, 23);
            progressBar1.TabIndex = 4;
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.Controls.Add(lblSort);
            panel1.Controls.Add(rbAlphabet);
            panel1.Controls.Add(rbCategory);
            panel1.Controls.Add(cbShowObisCode);
            panel1.Location = new Point(3, 241);
            panel1.Name = "panel1";
            panel1.Size = new Size(443, 23);
            panel1.TabIndex = 6;
            // 
            // lblSort
            // 
            lblSort.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblSort.AutoSize = true;
            lblSort.Location = new Point(3, 5);
            lblSort.Name = "lblSort";
            lblSort.Size = new Size(43, 13);
            lblSort.TabIndex = 2;
            lblSort.Text = "Sort by:";
            // 
            // rbAlphabet
            // 
            rbAlphabet.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            rbAlphabet.AutoSize = true;
            rbAlphabet.Checked = true;
            rbAlphabet.Location = new Point(163, 3);
            rbAlphabet.Name = "rbAlphabet";
            rbAlphabet.Size = new Size(67, 17);
            rbAlphabet.TabIndex = 1;
            rbAlphabet.TabStop = true;
            rbAlphabet.Text = "Alphabet";
            rbAlphabet.UseVisualStyleBackColor = true;
            // 
            // rbCategory
            // 
            rbCategory.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            rbCategory.AutoSize = true;
            rbCategory.Location = new Point(82, 3);
            rbCategory.Name = "rbCategory";
            rbCategory.Size = new Size(66, 17);
            rbCategory.TabIndex = 0;
            rbCategory.Text = "category";
            rbCategory.UseVisualStyleBackColor = true;
            rbCategory.CheckedChanged += rbCategory_CheckedChanged;
            // 
            // cbShowObisCode
            // 
            cbShowObisCode.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cbShowObisCode.AutoSize = true;
            cbShowObisCode.Location = new Point(275, 3);
            cbShowObisCode.Name = "cbShowObisCode";
            cbShowObisCode.Size = new Size(150, 17);
            cbShowObisCode.TabIndex = 0;
            cbShowObisCode.Text = "ShowObisCode";
            cbShowObisCode.UseVisualStyleBackColor = true;
            cbShowObisCode.Checked = ShowObisCode;
            cbShowObisCode.CheckedChanged += cbHideObisCode_CheckedChanged;
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            pictureBox1.BackColor = Color.White;
            pictureBox1.Image = Resources.UTImageNone;
            pictureBox1.Location = new Point(404, 270);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(42, 42);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 5;
            pictureBox1.TabStop = false;
            // 
            // lblAction
            // 
            lblAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblAction.AutoSize = true;
            lblAction.Location = new Point(162, 324);
            lblAction.Name = "lblAction";
            lblAction.Size = new Size(40, 13);
            lblAction.TabIndex = 3;
            lblAction.Text = "Action:";
            // 
            // KeyValueDataControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(lblAction);
            Controls.Add(pictureBox1);
            Controls.Add(panel1);
            Controls.Add(progressBar1);
            Controls.Add(btnReadAll);
            Controls.Add(btnRead);
            Controls.Add(btnWriteAll);
            Controls.Add(tbContextHelp);
            Controls.Add(radGridView1);
            Name = "KeyValueDataControl";
            Size = new Size(453, 344);
            Load += KeyValueDataControl_Load;
            Paint += KeyValueDataControl_Paint;
            SizeChanged += KeyValueDataControl_SizeChanged;
            ((System.ComponentModel.ISupportInitialize)radGridView1).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
