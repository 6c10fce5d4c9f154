using System.Collections.Generic;
using System.Windows.Forms;
using Shared.Business.Connection;

namespace Fenrinor.UI.DataControls
{
    public class EditParameterListControl : UserControl
    {
        public EditParameterListControl(List<MeterObjectValue> movList, string filePath, string meterType)
        {
        }
    }
}
