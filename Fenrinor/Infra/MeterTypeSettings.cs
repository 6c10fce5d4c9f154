/*
 * Holds one process-wide, mutable default address in a static field.
 */
using System;

namespace Fenrinor.Infra
{
    public static class MeterTypeSettings
    {
        public static String DefaultAddress;
    }
}
