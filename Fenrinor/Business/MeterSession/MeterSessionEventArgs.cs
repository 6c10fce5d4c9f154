/*
 * A session state change, plus a flag saying whether it is an intermediate step, passed with
 * MeterSession's OnMeterSessionUpdate event.
 */
using System;

namespace Fenrinor.Business.MeterSession
{
  public class MeterSessionEventArgs : EventArgs
  {
    public MeterSessionEventArgsEnum State { get; set; }

    public bool Intermediate { get; set; }

    public MeterSessionEventArgs(MeterSessionEventArgsEnum state, bool intermediate)
    {
      State = state;
      Intermediate = intermediate;
    }
  }

  public enum MeterSessionEventArgsEnum
  {
    Logout,
    Disconnect,
    Connect,
    Refresh
  }
}
