/*
 * Chooses and builds the panel that shows a list of meter object values, picking it from how many
 * values of each object kind the list holds. CreateDataControl first tallies the list into a
 * per-kind count map, then runs seven predicates against that map. Each predicate demands an exact
 * pattern of counts. A single match other than the key-value one selects a specialised panel, and
 * every other outcome gives a key-value panel. The count map is a field rebuilt on each call, so
 * the tally must run before any predicate reads it. Error reports from the key-value, scheduler
 * and readout panels are relayed through the factory's own ShowErrorWindow event, while logger
 * panels are not wired to it.
 */
using System.Collections.Generic;
using Fenrinor.UI.DataControls;
using Shared.Business.Connection;
using Shared.Infra;
using Fenrinor.Business.MeterSession;

namespace Fenrinor.UI
{
    #region Delegates

    /// <summary>
    /// Signature for relaying an error message and its window caption; the factory raises it with
    /// the same two strings its panels handed to their own error events.
    /// </summary>
    public delegate void ShowErrorWindowDataControlFactoryEventHandler(string description, string caption);

    #endregion

    // this class determines the type of a DataControl to be created, and creates the DataControl
    public class DataControlFactory
    {
        /// <summary>
        /// Per-kind tally of the last list passed to CreateDataControl, keyed by parsed MoTypes
        /// value. A kind with no entries has no key, and GetCount reads a missing key as 0. It is
        /// replaced with a new dictionary on each call, so counts never carry over from one list to
        /// the next.
        /// </summary>
        private Dictionary<UTEnums.MoTypes, int> m_TypeCount;
        /// <summary>
        /// Session handed to every data panel this factory builds except the parameter editor,
        /// which is constructed without it.
        /// </summary>
        private readonly MeterSession m_MeterSession;

        #region Events

        //////////////////////////////////////////////////////////////////////////
        //                                                                      //
        // To listen to the event, do this:                                     //
        //                                                                      //
        // TheClass.ShowErrorWindow +=                                          //
        //      new ShowErrorWindowDataControlFactoryEventHandler(customFunc);  //
        //                                                                      //
        //////////////////////////////////////////////////////////////////////////

        public event ShowErrorWindowDataControlFactoryEventHandler ShowErrorWindow;

        #endregion Events

        /// <summary>
        /// Stores the session only; nothing is counted until CreateDataControl runs.
        /// </summary>
        public DataControlFactory(MeterSession meterSession)
        {
            m_MeterSession = meterSession;
        }

        /// <summary>
        /// Returns one panel for the list in three steps: tally the kinds, collect the names of the
        /// predicates that match, then build a panel from that name. Example: a list of two EMeter
        /// values gives an EMeter count of 2. The key-value test fails because EMeter is not 0, and
        /// the historical logger test fails because it needs exactly 1. No name is collected, so a
        /// KeyValueDataControl is built.
        /// </summary>
        public DataControl CreateDataControl(List<MeterObjectValue> movList, bool showObisCode)
        {
            DataControl retVal;

            var dataControlTypes = new List<string>();

            // Must come before the predicates below, which all read m_TypeCount through GetCount.
            DetermineTypeUsage(movList);

            #region Logic To Determine Type

            // True when none of its six kinds occurs, which includes an empty list; kinds outside
            // those six do not affect this test.
            if (IsKeyValueControl())
                dataControlTypes.Add("KeyValue");

            if (IsSchedulerControl())
                dataControlTypes.Add("Scheduler");

            if (IsLoggerHistorical())
                dataControlTypes.Add("LoggerHistorical");

            if (IsLoggerInterval())
                dataControlTypes.Add("LoggerInterval");

            if (IsLoggerMetrological())
                dataControlTypes.Add("LoggerMetrological");

            if (IsLoggerOperational())
                dataControlTypes.Add("LoggerOperational");

            if (IsBillingData())
                dataControlTypes.Add("BillingData");

            #endregion Logic To Determine Type

            // No predicate matched, for example with a list holding one EMeter and one GMeter
            // value: each logger test needs the other kind at 0. The key-value panel is the
            // fallback.
            if (dataControlTypes.Count == 0)
            {
                retVal = new KeyValueDataControl(movList, m_MeterSession, showObisCode);

                // Removing before adding keeps the handler attached exactly once on this control,
                // so one error raises the factory event once.
                retVal.ShowErrorWindow -= keyValue_ShowErrorWindow;
                retVal.ShowErrorWindow += keyValue_ShowErrorWindow;
            }
            else if (dataControlTypes.Count > 1)
            {
                // Several matches are handled like none, with the same key-value panel and the
                // same wiring.
                retVal = new KeyValueDataControl(movList, m_MeterSession, showObisCode);

                retVal.ShowErrorWindow -= keyValue_ShowErrorWindow;
                retVal.ShowErrorWindow += keyValue_ShowErrorWindow;
            }
            else
            {
                // Exactly one name was collected, so the panel kind follows it. The strings in
                // these cases must match those added above, or the default branch builds a
                // key-value panel instead.
                switch (dataControlTypes[0])
                {
                    case "KeyValue":
                        retVal = new KeyValueDataControl(movList, m_MeterSession, showObisCode);
                        retVal.ShowErrorWindow -= keyValue_ShowErrorWindow;
                        retVal.ShowErrorWindow += keyValue_ShowErrorWindow;
                        break;
                    case "Scheduler":
                        // The scheduler is the only panel here built without the showObisCode
                        // flag.
                        retVal = new SchedulerControl(movList, m_MeterSession, null);
                        // Scheduler errors go through their own handler, which forwards to the
                        // same factory event as the others.
                        retVal.ShowErrorWindow -= scheduler_ShowErrorWindow;
                        retVal.ShowErrorWindow += scheduler_ShowErrorWindow;
                        break;
                    case "LoggerHistorical":
                        // Logger panels get no ShowErrorWindow subscription, so errors they raise
                        // never reach this factory's event. The historical, metrological and
                        // operational cases pass false as the third argument, while the interval
                        // case below uses the two-argument constructor.
                        retVal = new IntervalLoggerControl(movList, m_MeterSession,false);
                        break;
                    case "LoggerInterval":
                        retVal = new IntervalLoggerControl(movList, m_MeterSession);
                        break;
                    case "LoggerMetrological":
                        retVal = new IntervalLoggerControl(movList, m_MeterSession, false);
                        break;
                    case "LoggerOperational":
                        retVal = new IntervalLoggerControl(movList, m_MeterSession, false);
                        break;
                    case "BillingData":
                        // A lone Others value is shown as a readout panel, with its errors relayed
                        // through the readout handler.
                        retVal = new DataReadOutControl(movList, m_MeterSession, showObisCode);
                        retVal.ShowErrorWindow -= dataReadout_ShowErrorWindow;
                        retVal.ShowErrorWindow += dataReadout_ShowErrorWindow;
                        break;
                    default:
                        retVal = new KeyValueDataControl(movList, m_MeterSession, showObisCode);
                        retVal.ShowErrorWindow -= keyValue_ShowErrorWindow;
                        retVal.ShowErrorWindow += keyValue_ShowErrorWindow;
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the parameter editor from the list, a file path and a meter type. It runs no kind
        /// tally, passes no session and subscribes to none of its events.
        /// </summary>
        public EditParameterListControl CreateEditParameterListControl(List<MeterObjectValue> movList, string filePath, string metertype)
        {
            EditParameterListControl userSelectedParameterProp = new EditParameterListControl(movList, filePath, metertype);

            return userSelectedParameterProp;
        }

        /// <summary>
        /// Builds a combined key-value panel directly. The kind tally is skipped, so m_TypeCount is
        /// left as it was, and no error handler is attached.
        /// </summary>
        public CombinedKeyValueDataControl CreateUserSelectedParametersDataControl(List<MeterObjectValue> movList, bool showObisCode)
        {
            CombinedKeyValueDataControl userSelectedParametersDataControl = new CombinedKeyValueDataControl(movList, m_MeterSession, showObisCode);

            return userSelectedParametersDataControl;
        }

        #region Event Handlers

        /// <summary>
        /// All three handlers pass the two strings unchanged to OnShowErrorWindow; they differ only
        /// in which panel kinds subscribe them.
        /// </summary>
        private void keyValue_ShowErrorWindow(string description, string caption)
        {
            OnShowErrorWindow(description, caption);
        }

        private void dataReadout_ShowErrorWindow(string description, string caption)
        {
            OnShowErrorWindow(description, caption);
        }

        private void scheduler_ShowErrorWindow(string description, string caption)
        {
            OnShowErrorWindow(description, caption);
        }

        #endregion Event Handlers

        #region Private Functions

        // fills a collection that maps types to their usage count
        private void DetermineTypeUsage(List<MeterObjectValue> movList)
        {
            // Keys are the MoTypes values parsed from ObjectType, so every alias of a kind counts
            // as that kind. A null or unknown ObjectType throws from the parse.
            m_TypeCount = new Dictionary<UTEnums.MoTypes, int>();

            // Each entry adds one to the count for its kind, so three DeviceTime values leave
            // DeviceTime mapped to 3.
            foreach (MeterObjectValue mov in movList)
            {
                string movType = mov.ObjectType;

                // The count is read before the write. GetCount returns the current tally, which is
                // 0 on the first hit, and the sum is stored back under the same parsed key.
                m_TypeCount[(UTEnums.MoTypes)UTEnums.StringToEnum(typeof(UTEnums.MoTypes), movType)] = GetCount(movType) + 1;
            }
        }

        // returns the number of times this type occurs in the list; the name is parsed, so
        // MoTypes.X.ToString() finds X whichever of its names ToString() gives
        private int GetCount(string movType)
        {
            int count;

            // TryGetValue leaves count at 0 when the kind has no key, so unseen kinds read as zero
            // instead of throwing.
            m_TypeCount.TryGetValue((UTEnums.MoTypes)UTEnums.StringToEnum(typeof(UTEnums.MoTypes), movType), out count);

            return count;
        }

        // logic to determine the type of DataControl 
        private bool IsKeyValueControl()
        {
            bool retVal = false;

            // keyCount holds the DeviceTime count; the other locals count the kind named in their
            // own call.
            int keyCount = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());

            // Any single occurrence of these six kinds rules this panel out. This keeps it from
            // matching together with the scheduler test, which needs DeviceTime at 1, or any
            // logger or billing test, which each need one of the other five at 1.
            if (keyCount == 0 &&
                emeterCount == 0 &&
                gmeterCount == 0 &&
                momperCount == 0 &&
                imeterCount == 0 &&
                otherCount == 0)
                retVal = true;

            return retVal;
        }

        // logic to determine the type of DataControl 
        private bool IsSchedulerControl()
        {
            bool retVal = false;

            // Each local counts the kind named on its right; for example, configCount is
            // PhysicalPort and hostCount is MeterAddressing. The same names are reused in the
            // logger and billing tests below.
            int configCount = GetCount(UTEnums.MoTypes.PhysicalPort.ToString());
            int deviceCount = GetCount(UTEnums.MoTypes.ModemSetting.ToString());
            int hostCount = GetCount(UTEnums.MoTypes.MeterAddressing.ToString());
            int calendarCount = GetCount(UTEnums.MoTypes.BillingCalendar.ToString());
            int clockCount = GetCount(UTEnums.MoTypes.MeterDateTime.ToString());
            int controlCount = GetCount(UTEnums.MoTypes.ComCtrl.ToString());
            int profileCount = GetCount(UTEnums.MoTypes.LogProfile.ToString());
            int deviceTime = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());
            int zigbeeCount = GetCount(UTEnums.MoTypes.ZigBee.ToString());

            // Matches a list with exactly one ModemSetting and one DeviceTime, at most one
            // MeterDateTime, at most one ComCtrl, and none of the other ten listed kinds. Example:
            // ModemSetting, DeviceTime and MeterDateTime once each pass. Adding a second
            // MeterDateTime makes clockCount 2 and fails the test, and since DeviceTime is 1 the
            // key-value test fails too, leaving the key-value fallback.
            if (configCount == 0 &&
                deviceCount == 1 &&
                hostCount == 0 &&
                calendarCount == 0)
            {
                if (clockCount == 0 ||
                    clockCount == 1 )
                {
                    if (controlCount == 0 ||
                        controlCount == 1 )
                    {
                        if (profileCount == 0 &&
                            deviceTime == 1 &&
                            emeterCount == 0 &&
                            gmeterCount == 0 &&
                            momperCount == 0 &&
                            imeterCount == 0 &&
                            otherCount == 0 && 
                            zigbeeCount == 0)
                            retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// This test and the four after it share one pattern: all fourteen listed kinds must be 0
        /// except one that must be exactly 1. Each requires a different kind at 1, so at most one
        /// of the five can hold for any list.
        /// </summary>
        private bool IsLoggerHistorical()
        {
            bool retVal = false;

            int configCount = GetCount(UTEnums.MoTypes.PhysicalPort.ToString());
            int deviceCount = GetCount(UTEnums.MoTypes.ModemSetting.ToString());
            int hostCount = GetCount(UTEnums.MoTypes.MeterAddressing.ToString());
            int calendarCount = GetCount(UTEnums.MoTypes.BillingCalendar.ToString());
            int clockCount = GetCount(UTEnums.MoTypes.MeterDateTime.ToString());
            int controlCount = GetCount(UTEnums.MoTypes.ComCtrl.ToString());
            int profileCount = GetCount(UTEnums.MoTypes.LogProfile.ToString());
            int deviceTime = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());
            int zigbeeCount = GetCount(UTEnums.MoTypes.ZigBee.ToString());

            // Passes only when the listed kinds reduce to a single EMeter. Two EMeter values, or
            // one EMeter plus a DeviceTime, fail.
            if (configCount == 0 &&
                deviceCount == 0 &&
                hostCount == 0 &&
                calendarCount == 0 &&
                clockCount == 0 &&
                controlCount == 0 &&
                profileCount == 0 &&
                deviceTime == 0 &&
                emeterCount == 1 &&
                gmeterCount == 0 &&
                momperCount == 0 &&
                imeterCount == 0 &&
                otherCount == 0 &&
                zigbeeCount == 0)
                retVal = true;

            return retVal;
        }

        private bool IsLoggerInterval()
        {
            bool retVal = false;

            int configCount = GetCount(UTEnums.MoTypes.PhysicalPort.ToString());
            int deviceCount = GetCount(UTEnums.MoTypes.ModemSetting.ToString());
            int hostCount = GetCount(UTEnums.MoTypes.MeterAddressing.ToString());
            int calendarCount = GetCount(UTEnums.MoTypes.BillingCalendar.ToString());
            int clockCount = GetCount(UTEnums.MoTypes.MeterDateTime.ToString());
            int controlCount = GetCount(UTEnums.MoTypes.ComCtrl.ToString());
            int profileCount = GetCount(UTEnums.MoTypes.LogProfile.ToString());
            int deviceTime = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());
            int zigbeeCount = GetCount(UTEnums.MoTypes.ZigBee.ToString());

            // Passes only when the listed kinds reduce to a single GMeter; a GMeter alongside any
            // other listed kind fails.
            if (configCount == 0 &&
                deviceCount == 0 &&
                hostCount == 0 &&
                calendarCount == 0 &&
                clockCount == 0 &&
                controlCount == 0 &&
                profileCount == 0 &&
                deviceTime == 0 &&
                emeterCount == 0 &&
                gmeterCount == 1 &&
                momperCount == 0 &&
                imeterCount == 0 &&
                otherCount == 0 &&
                zigbeeCount == 0)
                retVal = true;

            return retVal;
        }

        private bool IsLoggerMetrological()
        {
            bool retVal = false;

            int configCount = GetCount(UTEnums.MoTypes.PhysicalPort.ToString());
            int deviceCount = GetCount(UTEnums.MoTypes.ModemSetting.ToString());
            int hostCount = GetCount(UTEnums.MoTypes.MeterAddressing.ToString());
            int calendarCount = GetCount(UTEnums.MoTypes.BillingCalendar.ToString());
            int clockCount = GetCount(UTEnums.MoTypes.MeterDateTime.ToString());
            int controlCount = GetCount(UTEnums.MoTypes.ComCtrl.ToString());
            int profileCount = GetCount(UTEnums.MoTypes.LogProfile.ToString());
            int deviceTime = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());
            int zigbeeCount = GetCount(UTEnums.MoTypes.ZigBee.ToString());

            // Passes only when the listed kinds reduce to a single Momper value.
            if (configCount == 0 &&
                deviceCount == 0 &&
                hostCount == 0 &&
                calendarCount == 0 &&
                clockCount == 0 &&
                controlCount == 0 &&
                profileCount == 0 &&
                deviceTime == 0 &&
                emeterCount == 0 &&
                gmeterCount == 0 &&
                momperCount == 1 &&
                imeterCount == 0 &&
                otherCount == 0 &&
                zigbeeCount == 0)
                retVal = true;

            return retVal;
        }

        private bool IsLoggerOperational()
        {
            bool retVal = false;

            int configCount = GetCount(UTEnums.MoTypes.PhysicalPort.ToString());
            int deviceCount = GetCount(UTEnums.MoTypes.ModemSetting.ToString());
            int hostCount = GetCount(UTEnums.MoTypes.MeterAddressing.ToString());
            int calendarCount = GetCount(UTEnums.MoTypes.BillingCalendar.ToString());
            int clockCount = GetCount(UTEnums.MoTypes.MeterDateTime.ToString());
            int controlCount = GetCount(UTEnums.MoTypes.ComCtrl.ToString());
            int profileCount = GetCount(UTEnums.MoTypes.LogProfile.ToString());
            int deviceTime = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());
            int zigbeeCount = GetCount(UTEnums.MoTypes.ZigBee.ToString());

            // Passes only when the listed kinds reduce to a single IMeter value.
            if (configCount == 0 &&
                deviceCount == 0 &&
                hostCount == 0 &&
                calendarCount == 0 &&
                clockCount == 0 &&
                controlCount == 0 &&
                profileCount == 0 &&
                deviceTime == 0 &&
                emeterCount == 0 &&
                gmeterCount == 0 &&
                momperCount == 0 &&
                imeterCount == 1 &&
                otherCount == 0 &&
                zigbeeCount == 0)
                retVal = true;

            return retVal;
        }

        // logic to determine the type of DataControl 
        private bool IsBillingData()
        {
            bool retVal = false;

            int configCount = GetCount(UTEnums.MoTypes.PhysicalPort.ToString());
            int deviceCount = GetCount(UTEnums.MoTypes.ModemSetting.ToString());
            int hostCount = GetCount(UTEnums.MoTypes.MeterAddressing.ToString());
            int calendarCount = GetCount(UTEnums.MoTypes.BillingCalendar.ToString());
            int clockCount = GetCount(UTEnums.MoTypes.MeterDateTime.ToString());
            int controlCount = GetCount(UTEnums.MoTypes.ComCtrl.ToString());
            int profileCount = GetCount(UTEnums.MoTypes.LogProfile.ToString());
            int deviceTime = GetCount(UTEnums.MoTypes.DeviceTime.ToString());
            int emeterCount = GetCount(UTEnums.MoTypes.EMeter.ToString());
            int gmeterCount = GetCount(UTEnums.MoTypes.GMeter.ToString());
            int momperCount = GetCount(UTEnums.MoTypes.Momper.ToString());
            int imeterCount = GetCount(UTEnums.MoTypes.IMeter.ToString());
            int otherCount = GetCount(UTEnums.MoTypes.Others.ToString());
            int zigbeeCount = GetCount(UTEnums.MoTypes.ZigBee.ToString());

            // Passes only when the listed kinds reduce to a single Others entry. Any kind not
            // named in this test is not checked, so it does not block a match.
            if (configCount == 0 &&
                deviceCount == 0 &&
                hostCount == 0 &&
                calendarCount == 0 &&
                clockCount == 0 &&
                controlCount == 0 &&
                profileCount == 0 &&
                deviceTime == 0 &&
                emeterCount == 0 &&
                gmeterCount == 0 &&
                momperCount == 0 &&
                imeterCount == 0 &&
                otherCount == 1 &&
                zigbeeCount == 0)
                retVal = true;

            return retVal;
        }

        #endregion Private Functions

        #region Event Firers

        private void OnShowErrorWindow(string description, string caption)
        {
            // With no subscribers the message is dropped, and nothing else is done with it.
            if (ShowErrorWindow != null)
                ShowErrorWindow(description, caption);
        }

        #endregion Event Firers
    }
}
