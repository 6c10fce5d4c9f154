using System;

namespace Shared.Infra
{
	public static class UTEnums
	{
		/// <summary>
		/// Convert a string in enum value
		/// </summary>
		public static object StringToEnum(Type t, string value)
		{
			foreach (System.Reflection.FieldInfo f in t.GetFields())
			{
				if (f.Name == value)
				{
					return f.GetValue(null);
				}
			}
			
			throw new Exception(string.Format("Can't convert {0} to {1}", value, t));
		}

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

        };

		public enum MeterObjectValueStates
		{
			writeError,				// meter rejected write request
			readError,				// meter often only sends 
			dirty,					// object value is changed but not (yet) written to meter
			local,					// object value is set by meter model code, and can be changed or written to meter
			rewrite,				// object value is changed and should be re-written to meter
			read,					// object has value read from meter
			init,					// inital values from xsd meterfile are read
			written,				// object is written to meter, but where not local so object not locally stored
            readErrorFromMeter,             // read error from meter (LO4B, carry timer...)
            notReadableByRights,    // the object is not readable by the users user group level
            receivedValueNotAccordingFormat // the object was set/calculated/... and should be according the set format string, but is not 
                                            // (example : format string is {0:000000.000} and put in the objects value there is 1.1 -> NOK)
		};

		public enum MoAccessTypes
		{
			R,						// read
			W,						// write
		};

		public enum MoActions
        {
            READ,
            WRITE,
            RESET
        };

		public enum MoTypes
		{
			BillingData,			// day of the month, usually 0
            BitField, 
            CurrentDate, // AXX CurrentDate: first read then set is done
            CurrentTime, // AXX CurrentTime: first read then set is done
			Date, //yymmdd
			DateTime, //MXXX CurrentDate: always set to System currentTime
            FixedPoint,
			LoggerHistorical,
			LoggerInterval,
			LoggerMetrological,
			LoggerOperational,
			Int,
			Password,
			String,
			Scheduler,
			Time,
		};

		public enum ReadCommands
		{
			R1,						// term
			R5,						// term
			R6,						// text
		};

		/// <summary>
		/// Gets the status of this channel
		/// </summary>
		public enum Status
		{
			/// <summary>
			/// The Layer is not in use
			/// </summary>
			Closed,
			
			/// <summary>
			/// The Layer is in closed to opened transit state
			/// </summary>
			Opening,
			
			/// <summary>
			/// The Layer is in use
			/// </summary>
			Open,
			
			/// <summary>
			/// The Layer is in use and transmitting a frame
			/// </summary>
			Transmitting,
			
			/// <summary>
			/// The Layer is in opened to closed transit state
			/// </summary>
			Closing
		}

		public enum ToStringParam
		{
			/// <summary>
			/// IEC 1107
			/// </summary>
			Value1107,

			/// <summary>
			/// IEC 1107 + start and stop signs
			/// </summary>
			Meter1107,
			UI,
		}

		public enum WriteCommands
		{
			W1,						// term
			W5,						// term
		};

	}
}
