using System;

namespace Shared.Infra
{
    /// <summary>
    /// Custom EventHandler for Error events.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ErrorEventArgs"/> instance containing the event data.</param>
    public delegate void ErrorEventHandler(Object sender, ErrorEventArgs e);
}
