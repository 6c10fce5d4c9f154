using System.Collections.Generic;
using Fenrinor.Business.MeterSession;
using Shared.Business.Connection;

namespace Fenrinor.UI.DataControls
{
    public class SchedulerControl : DataControl
    {
        public SchedulerControl(List<MeterObjectValue> movList, MeterSession meterSession, object unused)
        {
        }

        public override void EnableControl(bool enable)
        {
            Enabled = enable;
        }

        protected override void meterSession_HideStatusControls()
        {
        }
    }
}
