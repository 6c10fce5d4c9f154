/*
 * Delegate types for the events raised by MeterSession and MeterDiscovery. Most take no arguments;
 * MeterSession raises the sender/args ones with null args, and the error handlers receive the
 * infrastructure ErrorEventArgs.
 */
using Shared.Infra;
using System;

namespace Fenrinor.Business.MeterSession
{
    // AN INTERMIDIATE STEP IS ANY STEP IN THE CHAIN OF STEPS AS OPPOSED TO UPPER CHAIN STEPS, FINAL STEPS
    public delegate void MeterSessionUpdated(object sender, MeterSessionEventArgs e);

    public delegate void ConnectionStatusChangedHandler(bool connected);

    public delegate void ConnectionStatusOpeningEventHandler(object sender, EventArgs args);

    public delegate void ConnectionStatusClosingEventHandler(object sender, EventArgs args);

    public delegate void ConnectionStatusResettingEventHandler(object sender, EventArgs args);

    public delegate void MeterDisconnectedEventHandler(object sender, EventArgs args);

    /// <summary>
    /// Used for errors whose IDs MeterSession treats as forcing a disconnect;
    /// ConnectionErrorHandler receives all other errors.
    /// </summary>
    public delegate void ConnectionForcedDisconnectErrorHandler(ErrorEventArgs e);

    public delegate void ModeCPasswordIncorrectActionFinishedHandler();

    public delegate void ConnectionErrorHandler(ErrorEventArgs e);

    public delegate void ActionStartedHandler();

    public delegate void ActionFinishedHandler();

    public delegate void StartReadingBillingDataHandler();

    public delegate void FinishReadingBillingDataHandler();

    public delegate void ForcedDisconnectHandler();

    public delegate void DataChangedHandler();

    public delegate void HideActionControlsOnDataControlHandler();

    /// <summary>
    /// BreakIdentification in the args is true when discovery stops, and false when only one meter
    /// type failed to match or the type list failed to load.
    /// </summary>
    public delegate void ErrorMeterDiscovery(object sender, ErrorMeterDiscoveryEventArgs e);

    public delegate void SuccessMeterDiscovery(object sender, SuccessMeterDiscoveryEventArgs e);


}
