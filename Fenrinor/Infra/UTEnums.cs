/*
 * Holds the shared enumerations for connection layers, meter object states, access types, actions,
 * data types, read and write commands, and link status, plus a reflection helper that turns a
 * member name into its value.
 */
using System;

namespace Fenrinor.Infra
{
    public static class UTEnums
    {
        /// <summary>
        /// Scans the public fields of t for one whose name equals value exactly, with case
        /// counting, and returns its value read as a static field; for an enum type this is the
        /// matching member. Unlike Enum.Parse, it accepts neither numeric text nor different case,
        /// and when nothing matches it throws a plain Exception that names the value and the type.
        /// </summary>
        public static object StringToEnum(Type t, string value)
        {
            var fields = t.GetFields();
            foreach (var info in fields)
            {
                if (info.Name == value)
                {
                    return info.GetValue(null);
                }
            }
            throw new Exception(string.Format("Can't convert {0} to {1}", value, t));
        }

        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting or reordering
        /// members changes the numbers stored for them.
        /// </summary>
        public enum LayerType
        {
            DevNull,
            Logger,
            GSM5i1107,
            Rs232,
            Modem,
            TcpIp,
            NotSpecified,
            IpModem,
            File,
            Ethernet
        }

        public enum MeterObjectValueStates
        {
            writeError,
            readError,
            dirty,
            local,
            rewrite,
            read,
            init,
            written,
            readErrorFromMeter,
            notReadableByRights,
            receivedValueNotAccordingFormat
        }

        public enum MoAccessTypes
        {
            R,
            W
        }

        public enum MoActions
        {
            READ,
            WRITE,
            RESET
        }

        public enum MoTypes
        {
            BillingData,
            BitField,
            CurrentDate,
            CurrentTime,
            Date,
            DateTime,
            FixedPoint,
            LoggerHistorical,
            LoggerInterval,
            LoggerMetrological,
            LoggerOperational,
            Int,
            Password,
            String,
            Scheduler,
            Time
        }

        public enum ReadCommands
        {
            R1,
            R5,
            R6
        }

        public enum Status
        {
            Closed,
            Opening,
            Open,
            Transmitting,
            Closing
        }

        public enum ToStringParam
        {
            Value1107,
            Meter1107,
            UI
        }

        public enum WriteCommands
        {
            W1,
            W5
        }
    }
}
