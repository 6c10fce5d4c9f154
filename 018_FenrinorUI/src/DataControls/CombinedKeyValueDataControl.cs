using System.Collections.Generic;
using Fenrinor.Business.MeterSession;
using Shared.Business.Connection;

namespace Fenrinor.UI.DataControls
{
    public class CombinedKeyValueDataControl : KeyValueDataControl
    {
        public CombinedKeyValueDataControl(List<MeterObjectValue> movList, MeterSession meterSession, bool showObisCode)
            : base(movList, meterSession, showObisCode)
        {
        }
    }
}
