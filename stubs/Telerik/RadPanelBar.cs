// Stands in for Telerik UI for WinForms (which no registry here serves): a panel bar of
// collapsible groups stacked top-down, each hosting toggle buttons, with only the members the UI calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    /// <summary>The items of a panel bar or a group; each item's control lives in the host.</summary>
    public class RadItemCollection : IEnumerable<RadItem>
    {
        private readonly List<RadItem> items = new List<RadItem>();
        private readonly Control host;
        private readonly Action changed;

        internal RadItemCollection(Control host, Action changed)
        {
            this.host = host;
            this.changed = changed;
        }

        public void Add(RadItem item)
        {
            items.Add(item);
            host.Controls.Add(item.Control);
            changed();
        }

        public void Remove(RadItem item)
        {
            if (!items.Remove(item))
                return;
            host.Controls.Remove(item.Control);
            changed();
        }

        public IEnumerator<RadItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A vertical bar of groups with an optional caption strip; it scrolls when they do not fit.</summary>
    public class RadPanelBar : ScrollableControl, ISupportInitialize
    {
        private string caption;
        private int captionHeight = 24;
        private Font captionTextFont;

        public RadPanelBar()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            Items = new RadItemCollection(this, () => PerformLayout());
            AutoScroll = true;
        }

        public string Caption { get => caption; set { caption = value; Invalidate(); } }
        public int CaptionHeight { get => captionHeight; set { captionHeight = value; PerformLayout(); Invalidate(); } }
        public Font CaptionTextFont { get => captionTextFont ?? Font; set { captionTextFont = value; Invalidate(); } }
        /// <summary>
        /// ThemeName only stores the string in this stub, and drawing always uses system colours.
        /// In Telerik, the name set on a control picks the theme it is drawn with.
        /// </summary>
        public string ThemeName { get; set; }
        public RadItemCollection Items { get; }

        public void BeginInit() => SuspendLayout();

        public void EndInit() => ResumeLayout(true);

        protected override void OnLayout(LayoutEventArgs e)
        {
            int y = captionHeight + AutoScrollPosition.Y;
            int width = ClientSize.Width;
            foreach (var item in Items)
                y += item.Arrange(AutoScrollPosition.X, y, width);
            base.OnLayout(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (captionHeight <= 0)
                return;
            var r = new Rectangle(0, 0, ClientSize.Width, captionHeight);
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, r);
            TextRenderer.DrawText(e.Graphics, caption, CaptionTextFont, r, SystemColors.ActiveCaptionText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>A group: a caption strip that expands or collapses the content panel below it.</summary>
    public class RadPanelBarGroupElement : RadItem
    {
        private const int HeaderHeight = 26;
        private readonly Label header;
        private bool expanded = true;

        public RadPanelBarGroupElement() : base(new Panel())
        {
            ContentPanel = new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.Window };
            header = new Label
            {
                Dock = DockStyle.Top,
                Height = HeaderHeight,
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = SystemColors.ControlDark,
                ForeColor = SystemColors.ControlLightLight,
                Padding = new Padding(4, 0, 0, 0),
            };
            header.Font = new Font(header.Font, FontStyle.Bold);
            header.Click += (s, e) =>
            {
                Expanded = !Expanded;
                RaiseClick(e);
            };
            Control.Controls.Add(ContentPanel);
            Control.Controls.Add(header);
            Items = new RadItemCollection(ContentPanel, Relayout);
        }

        public string Caption { get => header.Text; set => header.Text = value; }

        /// <summary>The group always hosts its items as controls in ContentPanel.</summary>
        public bool EnableHostControlMode { get; set; }

        public bool Expanded
        {
            get => expanded;
            set
            {
                expanded = value;
                ContentPanel.Visible = value;
                Relayout();
            }
        }

        public Panel ContentPanel { get; }
        public RadItemCollection Items { get; }

        private void Relayout() => Control.Parent?.PerformLayout();

        internal override int Arrange(int x, int y, int width)
        {
            int height = HeaderHeight;
            if (expanded)
            {
                var pad = ContentPanel.Padding;
                int inner = pad.Top;
                foreach (var item in Items)
                    inner += item.Arrange(pad.Left, inner, width - pad.Horizontal);
                height += inner + pad.Bottom;
            }
            Control.SetBounds(x, y, width, AutoSize ? height : Control.Height);
            return Control.Height;
        }
    }

    /// <summary>A flat button that stays pressed while its ToggleState is On; a click flips it, then raises Click.</summary>
    public class RadToggleButtonElement : RadItem
    {
        public RadToggleButtonElement() : base(new CheckBox { Appearance = Appearance.Button, FlatStyle = FlatStyle.Flat })
        {
            Button.CheckedChanged += (s, e) => Button.BackColor = Button.Checked ? SystemColors.GradientActiveCaption : SystemColors.Window;
            Button.Click += (s, e) => RaiseClick(e);
        }

        private CheckBox Button => (CheckBox)Control;

        /// <summary>Image and text are both shown, the only style there is.</summary>
        public DisplayStyle DisplayStyle { get; set; }
        public ContentAlignment TextAlignment { get => Button.TextAlign; set => Button.TextAlign = value; }
        public Image Image { get => Button.Image; set => Button.Image = value; }
        public ContentAlignment ImageAlignment { get => Button.ImageAlign; set => Button.ImageAlign = value; }
        public TextImageRelation TextImageRelation { get => Button.TextImageRelation; set => Button.TextImageRelation = value; }
        public bool ShowBorder { get => Button.FlatAppearance.BorderSize > 0; set => Button.FlatAppearance.BorderSize = value ? 1 : 0; }
        public ToggleState ToggleState { get => Button.Checked ? ToggleState.On : ToggleState.Off; set => Button.Checked = value == ToggleState.On; }

        internal override int Arrange(int x, int y, int width)
        {
            int height = Math.Max(Image?.Height ?? 0, Button.Font.Height) + Padding.Vertical + 8;
            int w = FillsWidth ? width : Math.Min(width, Button.PreferredSize.Width);
            Control.SetBounds(x, y, w, height);
            return height;
        }
    }
}
