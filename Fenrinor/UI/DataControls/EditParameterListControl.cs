using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;
using Shared.Business.Connection;
using Shared.Infra;

namespace Fenrinor.UI.DataControls
{
    /// <summary>
    /// Lists the parameters of a meter type with an Include box each. Every change is stored at once
    /// in the user's settings under the meter type (UserMeterSelectedParameterSettings), one code
    /// per entry, with the file it came with; FunctionGroupControl and the Reporter read that list
    /// back, splitting entries at ';'.
    /// </summary>
    public class EditParameterListControl : UserControl
    {
        private readonly string m_FilePath;
        private readonly string m_MeterType;
        private readonly UserMeterSelectedParameterSettings m_Settings = new UserMeterSelectedParameterSettings();

        private DataGridView dgvParameters;

        public EditParameterListControl(List<MeterObjectValue> movList, string filePath, string meterType)
        {
            m_FilePath = filePath;
            m_MeterType = meterType;
            InitializeComponent();

            List<string> selected = m_Settings.GetProperty(meterType).Item2.SelectMany(s => s.Split(';')).ToList();
            // The same code can stand in several functions of the tree; it is listed once.
            foreach (MeterObjectValue mov in movList.GroupBy(m => m.Code).Select(g => g.First()))
            {
                dgvParameters.Rows.Add(selected.Contains(mov.Code), mov.Code, mov.Name, mov.VarType, mov.Category);
            }
            dgvParameters.CellValueChanged += dgvParameters_CellValueChanged;

            Translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += Translate;
        }

        /// <summary>
        /// The codes ticked now, in list order.
        /// </summary>
        public List<string> SelectedCodes
        {
            get
            {
                return dgvParameters.Rows.Cast<DataGridViewRow>().Where(r => (bool)r.Cells["Include"].Value).Select(r => (string)r.Cells["Code"].Value).ToList();
            }
        }

        private void Translate(object sender, EventArgs e)
        {
            dgvParameters.Columns["Include"].HeaderText = TextDataControls.columnInclude;
            dgvParameters.Columns["Code"].HeaderText = TextDataControls.columnCode;
            dgvParameters.Columns["Name"].HeaderText = TextDataControls.columnName;
            dgvParameters.Columns["VarType"].HeaderText = TextDataControls.columnVarType;
            dgvParameters.Columns["Category"].HeaderText = TextDataControls.columnCategory;
        }

        private void dgvParameters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || dgvParameters.Columns[e.ColumnIndex].Name != "Include")
                return;
            m_Settings.SetProperty(m_MeterType, m_FilePath, SelectedCodes);
            GlobalSettings.UTUserSettings.Save();
        }

        /// <summary>
        /// A click on a check box changes the cell only when the edit is committed.
        /// </summary>
        private void dgvParameters_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgvParameters.IsCurrentCellDirty)
            {
                dgvParameters.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LocalizationManager.Instance.LanguageChanged -= Translate;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dgvParameters = new DataGridView
            {
                Name = "dgvParameters",
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            dgvParameters.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Include", FillWeight = 15 });
            foreach (string column in new[] { "Code", "Name", "VarType", "Category" })
            {
                dgvParameters.Columns.Add(new DataGridViewTextBoxColumn { Name = column, ReadOnly = true });
            }
            dgvParameters.CurrentCellDirtyStateChanged += dgvParameters_CurrentCellDirtyStateChanged;

            SuspendLayout();
            Controls.Add(dgvParameters);
            Name = "EditParameterListControl";
            Size = new System.Drawing.Size(560, 420);
            ResumeLayout(false);
        }
    }
}
