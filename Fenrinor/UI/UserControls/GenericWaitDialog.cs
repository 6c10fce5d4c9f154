/*
 * Shows a bordered panel with a label and a marquee progress bar, filled with a translucent
 * background color from the global settings. The parameterless constructor shows the localized
 * detection text and follows language changes; the other shows fixed text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Shared.Infra;

namespace Fenrinor.UI.UserControls
{
    public partial class GenericWaitDialog : UserControl
    {
        public GenericWaitDialog()
        {
            InitializeComponent();
            lblDetectingMeter.ForeColor = ColorTranslator.FromHtml(GlobalSettings.Settings.LabelsColor);
            // Sets the text now; later language changes rerun it until Dispose unsubscribes.
            translate(this, EventArgs.Empty);
            LocalizationManager.Instance.LanguageChanged += translate;
        }

        private void translate(object s, EventArgs e)
        {
            lblDetectingMeter.Text = TextDetectingMeterMessage.DetectMeter;
        }

        /// <summary>
        /// Never subscribes to LanguageChanged, so this text stays fixed.
        /// </summary>
        public GenericWaitDialog(string text)
        {
            InitializeComponent();
            lblDetectingMeter.ForeColor = ColorTranslator.FromHtml(GlobalSettings.Settings.LabelsColor);
            lblDetectingMeter.Text = text;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Color color = ColorTranslator.FromHtml(GlobalSettings.Settings.BackgroundColor);
            // ScreenTransparency is used as the alpha channel, which Color.FromArgb accepts only
            // from 0 to 255.
            Brush brush = new SolidBrush(Color.FromArgb(GlobalSettings.Settings.ScreenTransparency, color));

            e.Graphics.FillRectangle(brush, this.ClientRectangle);
        }
    }
}
