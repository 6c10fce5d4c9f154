using System.Collections.Generic;
using System.Windows.Forms;
using Fenrinor.Business.MeterSession;
using Shared.Business.Connection;

namespace Fenrinor.UI.DataControls
{
    /// <summary>
    /// The key-value view of the user-selected parameters, which come from several functions. A
    /// scheduler among them is edited in the scheduler panel, shown as a dialog. The host forwards
    /// ShowErrorWindow itself (DataControlFactory does not).
    /// </summary>
    public class CombinedKeyValueDataControl : KeyValueDataControl
    {
        private readonly MeterSession m_MeterSession;

        public CombinedKeyValueDataControl(List<MeterObjectValue> movList, MeterSession meterSession, bool showObisCode)
            : base(movList, meterSession, showObisCode)
        {
            m_MeterSession = meterSession;
        }

        protected override void ShowEditSchedulerScreen(MeterObjectValue value)
        {
            using (var dialog = new Form { Text = TextSchedulerControl.Scheduler, Width = 520, Height = 340 })
            using (var scheduler = new SchedulerControl(new List<MeterObjectValue> { value }, m_MeterSession, null) { Dock = DockStyle.Fill })
            {
                scheduler.ShowErrorWindow += OnShowErrorWindow;
                dialog.Controls.Add(scheduler);
                dialog.ShowDialog(this);
            }
            InvalidateUi();
        }
    }
}
