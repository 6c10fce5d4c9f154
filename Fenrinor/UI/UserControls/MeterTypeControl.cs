/*
 * Shows a list of meter types in a drop-down inside a framed header and panel, and raises
 * OnSelectMeterTypeSuccess with the chosen entry when Select is clicked. The constructor binds the
 * list once. Labels are translated again each time LocalizationManager reports a language change,
 * and the designer's Dispose removes that handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Shared.Infra;
using Shared.MeterDatabase.Entities;

namespace Fenrinor.UI.UserControls
{
    public delegate void SelectMeterTypeSuccess(MeterType meterType);

    public partial class MeterTypeControl : UserControl
    {
        private List<MeterType> meterTypes;
        public event SelectMeterTypeSuccess OnSelectMeterTypeSuccess;

        public MeterTypeControl(List<MeterType> meterTypes)
        {
            InitializeComponent();
            LocalizationManager.Instance.LanguageChanged += translate;
            // Called once directly so the labels hold localized text before any language change
            // happens.
            translate(this, EventArgs.Empty);
            this.meterTypes = meterTypes;
            SetMeterTypes();
        }

        private void translate(object o, EventArgs e)
        {
            lblHeader.Text = TextMeterTypeControl.SelectMeterType;
            lblMessage.Text = TextMeterTypeControl.SelectMeterTypeText;
            btnSelect.Text = TextMeterTypeControl.Select;
        }

        private void SetMeterTypes()
        {
            // Binding passes through a fresh empty list before the real one, and DisplayMember
            // makes each entry show its Translation property.
            cmbMeterTypes.DataSource = new List<MeterType>();
            cmbMeterTypes.DataSource = meterTypes;
            cmbMeterTypes.DisplayMember = "Translation";
            // With an empty list nothing is selected, so SelectedItem stays null and a click on
            // Select raises no event.
            if (meterTypes.Count > 0)
            {
                cmbMeterTypes.SelectedItem = meterTypes[0];
            }
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (cmbMeterTypes.SelectedItem != null)
            {
                OnSuccess((MeterType) cmbMeterTypes.SelectedItem);
            }
        }

        private void OnSuccess(MeterType meterType)
        {
            if (OnSelectMeterTypeSuccess != null)
            {
                OnSelectMeterTypeSuccess(meterType);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Fill background
            var backColor = ColorTranslator.FromHtml(GlobalSettings.Settings.BackgroundColor);
            // The alpha comes from ScreenTransparency, so 128 paints the background color
            // half-opaque over the control's transparent BackColor. Color.FromArgb throws if the
            // value is outside 0 to 255.
            var brushColor = Color.FromArgb(GlobalSettings.Settings.ScreenTransparency, backColor);
            var brush = new SolidBrush(brushColor);
            e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}
