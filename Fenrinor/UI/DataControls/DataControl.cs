using System.Windows.Forms;

namespace Fenrinor.UI.DataControls
{
    #region Delegates

    public delegate void ShowErrorWindowDataControlEventHandler(string description, string caption);

    #endregion

    /// <summary>
    /// Base of the panels the DataControlFactory creates for a meter function. A panel reports
    /// errors through ShowErrorWindow, is locked by the host while the session is busy, and hides
    /// its progress controls when the session says so (MeterSession.HideActionControlsOnDataControl).
    /// </summary>
    public abstract class DataControl : UserControl
    {
        public event ShowErrorWindowDataControlEventHandler ShowErrorWindow;

        protected void OnShowErrorWindow(string description, string caption)
        {
            // With no listener attached, the message is dropped.
            if (ShowErrorWindow != null)
                ShowErrorWindow(description, caption);
        }

        public abstract void EnableControl(bool enable);

        protected abstract void meterSession_HideStatusControls();
    }
}
