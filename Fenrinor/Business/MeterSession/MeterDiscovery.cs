using log4net;
using Shared.Connection;
using Shared.Connection.Events;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Collections;
using Shared.MeterDatabase.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Fenrinor.Business.MeterSession
{
    /// <summary>
    /// Carries the meter types that matched the discovered meter. The list may be empty when no
    /// stored type matched.
    /// </summary>
    public class SuccessMeterDiscoveryEventArgs : EventArgs
    {
        private static readonly ILog logger = LogManager.GetLogger("SuccessMeterDiscoveryEventArgs");
        private List<MeterType> meterTypes;
        public List<MeterType> MeterTypes
        {
            get { return meterTypes; }
        }

        /// <summary>
        /// The list is stored as given, so the handler sees the same instance MeterDiscovery
        /// filled.
        /// </summary>
        public SuccessMeterDiscoveryEventArgs(List<MeterType> meterTypes)
        {
            this.meterTypes = meterTypes;
        }

        public SuccessMeterDiscoveryEventArgs()
            : this(new List<MeterType>())
        { }
    }

    /// <summary>
    /// Carries a discovery error. BreakIdentification is true when the whole discovery has stopped
    /// and false when only one meter type or the type list could not be read.
    /// </summary>
    public class ErrorMeterDiscoveryEventArgs : EventArgs
    {
        private string errorMessage = string.Empty;
        private bool breakIdentification;

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public bool BreakIdentification
        {
            get { return breakIdentification; }
        }

        public ErrorMeterDiscoveryEventArgs()
            : this(string.Empty, false)
        { }

        public ErrorMeterDiscoveryEventArgs(string message, bool breakIdentification)
        {
            errorMessage = message;
            this.breakIdentification = breakIdentification;
        }
    }

    /// <summary>
    /// A MeterDiscovery object allows a new (never seen) meter to be auto-identified
    /// it uses the IdentificationLine and the billing data of a meter to identify the MeterType
    /// the IdentificationLine is matched against the regular expressions of the known metertypes
    /// to match the billingdata it stores a list of meterobjects and their value
    /// </summary>
    public class MeterDiscovery
    {
        #region members
        private bool billingData;
        private bool identLine;
        private I1107 communicationModule;
        private Dictionary<string, string> meterObjects;
        private List<MeterType> matchedMeterTypes;
        private string identificationLine;
        #endregion

        #region events


        public event ErrorMeterDiscovery OnErrorMeterDiscovery;
        public event SuccessMeterDiscovery OnSuccessMeterDiscovery;
        #endregion

        #region properties
        public string IdentificationLine { get { return identificationLine; } }

        #endregion

        #region constructor
        /// <summary>
        /// sets up a MeterDiscovery object to identify a new meter
        /// </summary>
        /// <param name="communicationModule"></param>
        public MeterDiscovery(I1107 communicationModule)
        {
            this.communicationModule = communicationModule;
            meterObjects = new Dictionary<string, string>();
            matchedMeterTypes = new List<MeterType>();
        }

        #endregion

        #region delegate created
        /// <summary>
        /// the MeterDiscovery method connects to a device and then downloads the IdentificationLine
        /// and downloads the BillingData.
        /// these both objects are parsed in order to identify the device
        /// </summary>
        public void DiscoverMeter()
        {
            try
            {
                // Everything is reset before each run, so a second call starts clean and leftover
                // results from an earlier meter cannot be matched.
                meterObjects = new Dictionary<string, string>();
                matchedMeterTypes = new List<MeterType>();

                this.identificationLine = string.Empty;
                this.billingData = false;
                this.identLine = false;

                // Unsubscribe before subscribing, so a repeated call never attaches the same
                // handler twice and never raises duplicate events.
                communicationModule.MeterConnected -= communicationModule_MeterConnected;
                communicationModule.MeterConnected += communicationModule_MeterConnected;

                communicationModule.CurrentActionFinished -= communicationModule_CurrentActionFinished;
                communicationModule.CurrentActionFinished += communicationModule_CurrentActionFinished;

                // Exceptions thrown here are reported as errors that stop identification. Later
                // failures come back through the event handlers.
                communicationModule.DiscoverDevice();
            }
            catch (Exception ex)
            {
                OnError(ex.Message.ToString(), true);
            }
        }


        /// <summary>
        /// A action is finished, get the billing data if needed.
        /// When the action failed, an error is raised.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void communicationModule_CurrentActionFinished(object sender, CurrentActionEventArgs e)
        {
            if (e.Success)
            {
                // The discovery chain (ConnectToDevice, Break) ending with a successful Break
                // starts the billing read. Other successful actions are ignored.
                if (e.Action == Connection_SS.FSMMessages.Action.Break)
                {
                    // Removing the handler first keeps it to one subscription, because the handler
                    // also unsubscribes itself after the first message.
                    communicationModule.DataMessageReceived -= communicationModule_DataMessageReceived;
                    communicationModule.DataMessageReceived += communicationModule_DataMessageReceived;

                    communicationModule.BillingData();
                }
            }
            else
            {
                // A failed action stops identification, and the handler is detached so later
                // actions of this module are ignored.
                OnError(("Action : " + e.Action + " failed."), true);

                communicationModule.CurrentActionFinished -= communicationModule_CurrentActionFinished;

            }
        }

        /// <summary>
        /// callback for a datamessage received event
        /// first desubscribe the event, then try to parse the message
        /// and check the collected information against the known metertypes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void communicationModule_DataMessageReceived(object sender, DataMessageReceivedEventArgs e)
        {
            // Unsubscribe first, so only the first data message is used even if parsing throws
            // below.
            communicationModule.DataMessageReceived -= communicationModule_DataMessageReceived;

            try
            {
                // An empty message raises neither success nor error, and CurrentActionFinished
                // stays subscribed.
                if (e.Items.Count > 0)
                {
                    ParseMessage(e.Items[0]);

                    this.billingData = true;
                    // The result is reported only after both the identification line and the
                    // billing data are present. CheckInfoFromMeter returns silently until then.
                    CheckInfoFromMeter();

                    communicationModule.CurrentActionFinished -= communicationModule_CurrentActionFinished;
                }
            }
            catch (Exception ex)
            {
                OnError("Cannot parse billing data to discover the meter : " + ex.Message.ToString(), true);
            }
        }

        /// <summary>
        /// callback for MeterConnected event
        /// sets the member variables to the correct values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void communicationModule_MeterConnected(object sender, MeterConnectedEventArgs e)
        {
            // Only the first connection of a run supplies the identification line.
            communicationModule.MeterConnected -= communicationModule_MeterConnected;
            this.identificationLine = e.IdentificationLine;
            this.identLine = true;
        }

        #endregion

        /// <summary>
        /// Assumes the message is a UtDataItem. The cast throws otherwise, and that is reported as
        /// a billing parse error.
        /// </summary>
        private void ParseMessage(UtDatamessage message)
        {
            // Only the latest billing message is matched, so objects left from an earlier message
            // are dropped.
            meterObjects.Clear();
            foreach (UtDataLine utDataLine in ( (UtDataItem) message).GetDataLines())
            {
                ParseLine(utDataLine);
            }
        }

        /// <summary>
        /// Only the first item of a line is used. Lines with no items are skipped, and for a
        /// duplicate address the first value is kept.
        /// </summary>
        private void ParseLine(UtDataLine dataLine)
        {

            if (dataLine.Item.Count > 0)
            {
                string addressId = dataLine.Item[0].AddressId;
                string value = dataLine.Item[0].Value;

                if (!meterObjects.ContainsKey(addressId))
                {
                    meterObjects.Add(addressId, value);
                }
            }
        }

        private void CheckInfoFromMeter()
        {
            if (identLine == false || billingData == false)
            {
                return;
            }
            // An empty identification line or billing data with no objects is reported as an error
            // that stops identification.
            if (identificationLine != string.Empty && meterObjects.Count > 0)
            {

                // Each type is matched on its own. An exception in one type is reported without
                // stopping the others.
                foreach (MeterType mt in GetMeterList())
                {
                    isMeterTypeMatch(mt);
                }

                // Success is raised even when no type matched, with an empty list.
                OnSuccess(matchedMeterTypes);
              
            }
            else
            {
                OnError("Error occured in parsing the IdentificationLine and BillingData.", true);
            }
        }

        /// <summary>
        /// this methods checks whether a metertype object matches the identificationline and the meterobjects
        /// if the metertype matches, it is added to the list of matched metertypes
        /// </summary>
        /// <param name="meterType"></param>
        private void isMeterTypeMatch(MeterType meterType)
        {
            // A type matches only when all of these hold. Its regex matches the identification
            // line. The named groups ManufacturerCode and MeterTypeCode each capture exactly once
            // and equal the stored codes. The manufacturer code and regex are not empty. The
            // stored meter object, if one is set, is present in the billing data with the same
            // value.
            try
            {
                string regex = string.IsNullOrEmpty(meterType.mtVDEWRegEx) ? string.Empty : meterType.mtVDEWRegEx;
                string manufacturerCode = string.IsNullOrEmpty(meterType.mtManufacturerCode) ? string.Empty : meterType.mtManufacturerCode;
                string meterType_ = string.IsNullOrEmpty(meterType.mtMeterTypeCode) ? string.Empty : meterType.mtMeterTypeCode;
                string meterObjectCode = string.IsNullOrEmpty(meterType.mtMeterObjectCode) ? string.Empty : meterType.mtMeterObjectCode;
                string meterObjectValue = string.IsNullOrEmpty(meterType.mtMeterObjectValue) ? string.Empty : meterType.mtMeterObjectValue;

                string metertypeManufacturerCode = string.Empty;
                string metertypeTypeCode = string.Empty;

                // An invalid stored pattern throws ArgumentException, which is caught below as a
                // non-fatal error for this type only.
                Regex reg = new Regex(regex.ToString());
                Match result = reg.Match(identificationLine);

                if (result.Success)
                {
                    Group mCode = result.Groups["ManufacturerCode"];
                    // A group that did not take part, or was repeated, leaves the code empty, so
                    // it can match only a type whose stored code is also empty.
                    if (mCode.Captures.Count == 1)
                    {
                        metertypeManufacturerCode = mCode.Captures[0].Value;
                    }

                    Group tCode = result.Groups["MeterTypeCode"];
                    if (tCode.Captures.Count == 1)
                    {
                        metertypeTypeCode = tCode.Captures[0].Value;
                    }

                    if (manufacturerCode == metertypeManufacturerCode
                    && meterType_ == metertypeTypeCode
                    && !string.IsNullOrEmpty(manufacturerCode)
                    && !string.IsNullOrEmpty(regex))
                    {
                        if (string.IsNullOrEmpty(meterObjectCode) && string.IsNullOrEmpty(meterObjectValue))
                        {
                            matchedMeterTypes.Add(meterType);
                        }
                        else
                        {
                            // If only one of the object code and the value is set, the other is
                            // compared as an empty string.
                            if (meterObjects.ContainsKey(meterObjectCode) && meterObjects[meterObjectCode] == meterObjectValue)
                            {
                                matchedMeterTypes.Add(meterType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OnError(string.Format("Error occured trying to match a metertype ({0}) against his regex conditions: {1}", meterType.mtDescription, ex.Message.ToString()), false);
            }
        }

        /// <summary>
        /// If the database read fails, the error is reported without stopping identification and an
        /// empty collection is returned, so success is raised with no matches.
        /// </summary>
        private MeterTypeCollection GetMeterList()
        {
            MeterTypeCollection metertypes = new MeterTypeCollection();
            try
            {
                metertypes = new MeterTypeCollection(SQLiteUnitOfWork.Instance.MeterTypeRepository.GetAll().ToList());

            }
            catch(Exception ex)
            {
                OnError(ex.Message, false);
            }
            return metertypes;
        }

        /// <summary>
        /// Throw on error event with the error message
        /// </summary>
        /// <param name="message"></param>
        private void OnError(string message, bool breakIdent)
        {
            // Events are raised on the thread of the caller, and with no subscriber the error is
            // lost.
            if(OnErrorMeterDiscovery != null)
            {
                OnErrorMeterDiscovery.Invoke(this, new ErrorMeterDiscoveryEventArgs(message, breakIdent));
            }
        }

        /// <summary>
        /// Throw on success event with the matched arguments
        /// </summary>
        /// <param name="meterTypes"></param>
        private void OnSuccess(List<MeterType> meterTypes)
        {
            if(OnSuccessMeterDiscovery != null)
            {
                OnSuccessMeterDiscovery.Invoke(this, new SuccessMeterDiscoveryEventArgs(meterTypes));
            }
        }
    }
}
