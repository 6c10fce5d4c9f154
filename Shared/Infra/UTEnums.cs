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
            Ethernet,
            // Names other parts use for the same layers; the database's clType names above are canonical.
            None = DevNull, C1107 = GSM5i1107, UI = GSM5i1107, AT = GSM5i1107, Tcp = Ethernet, Gsm = TcpIp,
            Usb = NotSpecified, Unknown = NotSpecified, CommChannel = Rs232, Serial = Rs232, FileLayer = File,
            ModemLayer = Modem, IpModemLayer = IpModem, IPConnection = IpModem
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
            receivedValueNotAccordingFormat, // the object was set/calculated/... and should be according the set format string, but is not 
                                            // (example : format string is {0:000000.000} and put in the objects value there is 1.1 -> NOK)
			clean,					// UI: value shown without change marks
			// aliases used by the business layer and the UI
			Unknown = init, Default = init, ValueUnknown = init,
			Valid = read, Read = read, NEW_VALUE = read,
			UserUnchecked = dirty, ToBeWritten = dirty, Modified = dirty, VALIDATION_VALUE = dirty, ValueSetByUser = dirty,
			Changed = dirty, WaitingToBeWrittenToMeter = dirty, Writing = dirty, Dirty = dirty, Current = dirty,
			UserChecked = written, Written = written, VALIDATED_VALUE = written, ValueIsCorrect = written, Validated = written, Saved = written,
			NotValid = writeError, OUT_OF_RANGE = writeError, ValueWriteFailed = writeError, WriteError = writeError,
			Error = readError, ReadError = readError,
			EndOfFile = readErrorFromMeter, ValueIsIncorrect = readErrorFromMeter, VALIDATION_ERROR = readErrorFromMeter,
			ERRORED = readErrorFromMeter, ReadErrorGotFromMeter = readErrorFromMeter,
			FormatError = receivedValueNotAccordingFormat, VALIDATION_ERROR_VALUE = receivedValueNotAccordingFormat,
			ReceivedValueNotAccordingFormat = receivedValueNotAccordingFormat,
			ReadNotNow = notReadableByRights, NotReadable = notReadableByRights,
			PreReadSetNotNow = local, ValueEntered = local,
			ReWrite = rewrite,
			Clean = clean,
		};

		public enum MoAccessTypes
		{
			R,						// read
			W,						// write
			Null = R, Basic = W,
		};

		public enum MoActions
        {
            READ,
            WRITE,
            RESET,
            Read = READ, Write = WRITE, WriteSet = WRITE, Reset = RESET, WriteReset = RESET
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
			// aliases used by the business layer and the reports
			DataReadout = BillingData, Billing = BillingData, DATAREADOUT = BillingData,
			Boolean = CurrentDate, Logger_Date = CurrentDate,
			EnumDate = CurrentTime, Logger_Time = CurrentTime,
			Integer = Int, UnsignedInteger = Int,
			Logger_History = LoggerHistorical, Historical = LoggerInterval,
			Logger_Calibration = LoggerMetrological, Logger_Status = LoggerOperational,
			ARCHIVE_LOGHISTORICAL = LoggerHistorical, ARCHIVE_LOGINTERVAL = LoggerInterval,
			ARCHIVE_LOGMETROLOGICAL = LoggerMetrological, ARCHIVE_LOGOPERATIONAL = LoggerOperational,
			SCHEDULER_0 = Scheduler, DATE = Date, TIME = Time,
			IDENTIFICATION = String, AUTHENTICATION = Password, LCDDISPLAY = FixedPoint, CHANGE_LCDDISPLA = BitField,
			CHANGE_TIME = CurrentTime, CHANGE_AUTHENTICATION = CurrentDate, EVENT_MODE = Int, UNKNOWN_MOTYPE = DateTime,
			// the UI's names
			OldDate = CurrentDate, OctetString = Time, OldTime = CurrentTime, FloatingPoint = FixedPoint, Unsigned = Password,
			DeviceTime = Scheduler, ModemSetting = Scheduler, EMeter = LoggerHistorical, GMeter = LoggerInterval,
			Momper = LoggerMetrological, IMeter = LoggerOperational, Others = BillingData,
			// panel kinds of the UI's factory that no meter object has
			PhysicalPort = Time + 1, MeterAddressing, BillingCalendar, MeterDateTime, ComCtrl, LogProfile, ZigBee,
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
			Closing,

			ReadyForCommunication = Open, Connected = Open, IsConnected = Open,
			Disconnected = Closed, IsDisconnected = Closed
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

			// aliases used by the business layer and the reports
			MeterInterface = Value1107, Simple = Value1107, Meter = Value1107, SeparatedValue = Value1107,
			ToTransportString = Value1107, INTERVAL_PERCENTAGE = Value1107,
			WithCodeAndUnit = Meter1107, Details = Meter1107, Logging = Meter1107, ConvertedValue = Meter1107,
			ToArchiveString = Meter1107, TEXT = Meter1107,
			UserInterface = UI, TextLine = UI, Human = UI, FormattedValue = UI, ToDefaultFormat = UI,
			INTERVAL_TIME = UI, ACCESS = UI,
		}

		public enum WriteCommands
		{
			W1,						// term
			W5,						// term
		};

	}
}
