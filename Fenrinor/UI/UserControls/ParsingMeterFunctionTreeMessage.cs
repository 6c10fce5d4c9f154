/*
 * Shows a localized parsing label over a marquee progress bar. It fills its background with the
 * configured color at the configured transparency, and the label text follows language changes
 * until Dispose unsubscribes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Shared.Infra;

#pragma warning disable 612

namespace Fenrinor.UI.UserControls
{
    public partial class ParsingMeterFunctionTreeMessage : UserControl
    {
        public ParsingMeterFunctionTreeMessage()
        {
            InitializeComponent();
            // Replaces the designer's Gainsboro with the label color from GlobalSettings.
            lblParsing.ForeColor = ColorTranslator.FromHtml(GlobalSettings.Settings.LabelsColor);
            LocalizationManager.Instance.LanguageChanged += translate;
            translate(this, EventArgs.Empty);
        }

        private void translate(object o, EventArgs e)
        {
            lblParsing.Text = TextParsingMeterFunctionTreeMessage.ParsingMeterFunctionTree;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Fill background
            var backColor = ColorTranslator.FromHtml(GlobalSettings.Settings.BackgroundColor);
            // ScreenTransparency is the alpha of the fill and must lie between 0 and 255.
            var brushColor = Color.FromArgb(GlobalSettings.Settings.ScreenTransparency, backColor);
            var brush = new SolidBrush(brushColor);
            e.Graphics.FillRectangle(brush, this.ClientRectangle);
        }
    }
}
