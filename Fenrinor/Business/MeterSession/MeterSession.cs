/*
 * Wraps one meter connection for the rest of the business layer: InitSession builds a connection
 * stack from the user's saved settings, takes the top connection's I1107 interface, subscribes to
 * its events and enables communication. Callbacks from the communication module are turned into
 * this class's own simpler events, and the connected flag is tracked from the module's status
 * updates. The identification line from the first MeterConnected after InitSession is remembered,
 * and a later connect that reports a different line forces a disconnect. Selecting a meter type
 * passes the Mode C password to the module and pulls manufacturer, type, speed and serial number
 * out of the stored line with that type's regular expression. Reads and writes go through
 * MeterObjectValue, and the last one is kept so the module can have it cleaned up.
 */
using System;
using Shared.Connection;

using Action = Connection_SS.FSMMessages.Action;
using Shared.MeterDatabase.Entities;
using Shared.MeterDatabase;
using System.Text.RegularExpressions;
using Shared.MeterDatabase.Collections;
using Shared.Connection.Events;
using Shared.Business.Connection;

namespace Fenrinor.Business.MeterSession
{
    /// =-====================================================================================================
    /// <summary>
    /// Class we use here as a wrapper for the MeterSession
    /// </summary>
    public class MeterSession
    {
        /// <summary>
        /// Raised with true when the module reports "Open" and with false on "Closed"; "Opening"
        /// and "Closing" raise their own events instead.
        /// </summary>
        public event ConnectionStatusChangedHandler ConnectionStatusChanged;
        public event ConnectionStatusOpeningEventHandler ConnectionStatusOpening;
        public event ConnectionStatusClosingEventHandler ConnectionStatusClosing;
        public event ConnectionStatusResettingEventHandler ConnectionStatusResetting;
        /// <summary>
        /// Gets every module error whose ID is not in the set checked in
        /// communicationModule_ErrorReceived; errors with those IDs go to
        /// ConnectionForcedDisconnectError instead.
        /// </summary>
        public event ConnectionErrorHandler ConnectionError;
        public event ConnectionForcedDisconnectErrorHandler ConnectionForcedDisconnectError;
        /// <summary>
        /// Raised in two cases: a connect reporting a different identification line than the stored
        /// one, and a module error with one of the forced-disconnect IDs.
        /// </summary>
        public event ForcedDisconnectHandler ForcedDisconnect;
        /// <summary>
        /// Carries Logout, Disconnect, Connect or Refresh together with the intermediate flag.
        /// </summary>
        public event MeterSessionUpdated OnMeterSessionUpdate;
        public event ActionStartedHandler ActionStarted;
        /// <summary>
        /// Raised on ActionBreak and when one of the billing-period actions filtered in
        /// communicationModule_CurrentActionFinished ends.
        /// </summary>
        public event ActionFinishedHandler ActionFinished;
        public event ModeCPasswordIncorrectActionFinishedHandler ModeCPasswordIncorrectActionFinished;
        public event StartReadingBillingDataHandler StartReadingBillingData;
        public event FinishReadingBillingDataHandler FinishReadingBillingData;
        public event HideActionControlsOnDataControlHandler HideActionControlsOnDataControl;
        public event MeterDisconnectedEventHandler MeterDisconnected;
        public event DataChangedHandler DataChanged;

        ConnectionFactory m_ConnectionFactory;
        /// <summary>
        /// Replaced on every InitSession and null before the first one; IsConnected, Disconnect and
        /// Reset check for null.
        /// </summary>
        I1107 m_CommunicationModule;
        private Fenrinor.Business.UserSession.UserLogin m_UserSession;
        private MeterType m_MeterType;
        /// <summary>
        /// Changed only by CommunicationUpdate actions: "Opening" already counts as connected, and
        /// "Closing" already counts as not connected.
        /// </summary>
        private bool m_IsConnected;

        /// <summary>
        /// The last value handed to Read or Write; the module's CleanUpMeterObjectValue event
        /// cleans it up and clears it.
        /// </summary>
        MeterObjectValue m_CurrentMeterObjectValue;

        public bool IsConnected
        {
            // Stays false before InitSession, because the module must exist as well as the flag
            // being set.
            get { return m_CommunicationModule != null && m_IsConnected; }
        }

        public string SerialNumber { get; private set; }
        /// <summary>
        /// Set to true by the module's ModeCPasswordIncorrect event and never reset inside this
        /// class; callers can clear it through the public setter.
        /// </summary>
        public bool ModeCPasswordIncorrect { get; set; }
        public string Speed { get; private set; }
        public string ManufacturerCode { get; private set; }
        public string TypeCode { get; private set; }

        /// <summary>
        /// Holds IdentificationNotSet until the first MeterConnected after InitSession, then the
        /// meter's line; ParseIdentificationLine matches against it.
        /// </summary>
        public string IdentificationLine { get; set; }
        /// <summary>
        /// Sentinel value that communicationModule_MeterConnected compares against to tell whether
        /// a line has been stored yet.
        /// </summary>
        private const string IdentificationNotSet = "not set";

        /// <summary>
        /// Each of these On* helpers raises its event only when there are subscribers; the
        /// sender/args style events are raised with null args.
        /// </summary>
        private void OnConnectionStatusChanged(bool connected)
        {
            if (ConnectionStatusChanged != null)
            {
                ConnectionStatusChanged(connected);
            }
        }

        private void OnConnectionStatusOpening()
        {
            if (ConnectionStatusOpening != null)
            {
                ConnectionStatusOpening(this, null);
            }
        }

        private void OnConnectionStatusClosing()
        {
            if (ConnectionStatusClosing != null)
            {
                ConnectionStatusClosing(this, null);
            }
        }

        private void OnConnectionStatusResetting()
        {
            if (ConnectionStatusResetting != null)
            {
                ConnectionStatusResetting(this, null);
            }
        }

        private void OnConnectionError(Shared.Infra.ErrorEventArgs e)
        {
            if (ConnectionError != null)
            {
                ConnectionError(e);
            }
        }

        private void OnConnectionForcedDisconnectError(Shared.Infra.ErrorEventArgs e)
        {
            if (ConnectionForcedDisconnectError != null)
            {
                ConnectionForcedDisconnectError(e);
            }
        }

        private void OnMeterSessionUpdated(MeterSessionEventArgsEnum state, bool intermediate)
        {
            if (OnMeterSessionUpdate != null)
            {
                OnMeterSessionUpdate(this, new MeterSessionEventArgs(state, intermediate));
            }
        }

        private void OnActionStarted()
        {
            if (ActionStarted != null)
            {
                ActionStarted();
            }
        }

        private void OnActionFinished()
        {
            if (ActionFinished != null)
            {
                ActionFinished();
            }
        }

        private void OnModeCPasswordIncorrectActionFinished()
        {
            if (ModeCPasswordIncorrectActionFinished != null)
            {
                ModeCPasswordIncorrectActionFinished();
            }
        }

        private void OnStartReadingBillingData()
        {
            if (StartReadingBillingData != null)
            {
                StartReadingBillingData();
            }
        }

        private void OnFinishReadingBillingData()
        {
            if (FinishReadingBillingData != null)
            {
                FinishReadingBillingData();
            }
        }

        private void OnDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        /// <summary>
        /// These three public methods only raise their matching events, so other code can signal
        /// the start and end of a billing read, or a data change, to this session's subscribers.
        /// </summary>
        public void StartingReadingBillingData()
        {
            OnStartReadingBillingData();
        }

        public void FinishingReadingBillingData()
        {
            OnFinishReadingBillingData();
        }

        public void DataHasChanged()
        {
            OnDataChanged();
        }

        private void OnHideActionControlsOnDataControl()
        {
            if (HideActionControlsOnDataControl != null)
            {
                HideActionControlsOnDataControl();
            }
        }

        public Shared.MeterDatabase.Entities.MeterType SelectedMeterType
        {
            get
            {
                return m_MeterType;
            }
            // A non-null type needs InitSession to have run first, because the password is set on
            // the communication module; the identification line is then parsed and Refresh is
            // raised. Setting null only clears the type and raises nothing.
            set
            {
                m_MeterType = value;
                if (value != null)
                {
                    // The password comes from the MeterObjectValueFactory singleton under the name
                    // "ModeCPassword".
                    string password = MeterObjectValueFactory.Instance.GetMeterTypePassword("ModeCPassword");
                    m_CommunicationModule.SetModeCPassword(password);
                    ParseIdentificationLine(m_MeterType);
                    OnMeterSessionUpdated(MeterSessionEventArgsEnum.Refresh, false);
                }
            }
        }

        public string MeterTypeDescription
        {
            get
            {
                return m_MeterType != null ? m_MeterType.mtDescription : string.Empty;
            }
        }

        public string MeterTypeTranslation
        {
            get
            {
                // Falls back to the untranslated description when the user session is missing, and
                // to an empty string when no meter type is selected.
                return m_MeterType != null && m_UserSession != null ? m_MeterType.GetDescription(m_UserSession.Language) : MeterTypeDescription;
            }
        }

        public string GetMeterTypeImagePath()
        {
            string imagePath = string.Empty;
            // Returns an empty string unless the user's language is set and a meter type is
            // selected; m_UserSession is read without a null check, so it must be set before this
            // is called.
            if (!string.IsNullOrEmpty(m_UserSession.Language) && m_MeterType != null)
            {
                imagePath = m_MeterType.GetImagePath(m_UserSession.Language);
            }

            return imagePath;
        }

        public Fenrinor.Business.UserSession.UserLogin UserSession
        {
            // Write-only. Removing the handler before adding it keeps it from being attached twice
            // when the same login object is assigned again.
            set
            {
                m_UserSession = value;
                if (value != null)
                {
                    m_UserSession.UserLoginStatusChanged -= new Fenrinor.Business.UserSession.UserLoginStatusUpdate(userSession_UserLoginStatusChanged);
                    m_UserSession.UserLoginStatusChanged += new Fenrinor.Business.UserSession.UserLoginStatusUpdate(userSession_UserLoginStatusChanged);
                }
            }
        }

        private void userSession_UserLoginStatusChanged(Fenrinor.Business.UserSession.UserLoginStatus status)
        {
            // Any status other than LoggedIn logs the user out: subscribers get Logout first, then
            // Disconnect with intermediate false from Disconnect, and the device link is dropped.
            if (status != Fenrinor.Business.UserSession.UserLoginStatus.LoggedIn)
            {
                OnMeterSessionUpdated(MeterSessionEventArgsEnum.Logout, false);
                Disconnect(false);
            }
        }

        public Shared.Business.Connection.MeterFunctionTree MeterFunctionTree
        {
            get;
            set;
        }

        public Shared.Connection.I1107 CommunicationInterface
        {
            get { return m_CommunicationModule; }
        }

        /// <summary>
        /// Built by CreateConnectionStack during InitSession, which then takes the I1107 interface
        /// from it.
        /// </summary>
        public Shared.Connection.Connection TopConnection { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public MeterSession()
        {
            IdentificationLine = IdentificationNotSet;
        }

        /// <summary>
        /// Initialize and connect with meter
        /// </summary>
        public void InitSession()
        {
            // A new factory and connection stack are created on every call, and the user's
            // connection settings are loaded again each time.
            m_ConnectionFactory = new ConnectionFactory();

            // Resetting to the sentinel makes the next meter that connects the reference line,
            // instead of comparing it with the previous session's meter.
            IdentificationLine = IdentificationNotSet;
            CreateConnectionStack();

            // Handlers are removed from the previous module before the reference is replaced, so
            // the old module can no longer call into this session; removing with a new delegate
            // works because delegates compare equal by target and method.
            if (m_CommunicationModule != null)
            {
                m_CommunicationModule.HideActionControls -= new HideActionControlsHandler(communicationModule_HideActionControls);
                m_CommunicationModule.CommunicationUpdate -= new CommunicationUpdateHandler(communicationModule_CommunicationUpdate);
                m_CommunicationModule.ErrorReceived -= new Shared.Infra.ErrorEventHandler(communicationModule_ErrorReceived);
                m_CommunicationModule.MeterConnected -= new MeterConnectedHandler(communicationModule_MeterConnected);
                m_CommunicationModule.CurrentActionFinished -= new CurrentActionFinishedHandler(communicationModule_CurrentActionFinished);
                m_CommunicationModule.CurrentActionStarted -= new CurrentActionStartedHandler(communicationModule_CurrentActionStarted);
                m_CommunicationModule.ActionBreak -= new ActionBreakHandler(communicationModule_ActionBreak);
                m_CommunicationModule.MeterDisconnected -= new MeterDisconnectedHandler(communicationModule_MeterDisconnected);
                m_CommunicationModule.ModeCPasswordIncorrect -= new ModeCPasswordIncorrectHandler(communicationModule_ModeCPasswordIncorrect);
                m_CommunicationModule.CleanUpMeterObjectValue -= new CleanUpMeterObjectValueHandler(communicationModule_CleanUpMeterObjectValue);
            }

            // Must run after CreateConnectionStack, which sets TopConnection.
            m_CommunicationModule = TopConnection.GetInterface();

            m_CommunicationModule.HideActionControls += new HideActionControlsHandler(communicationModule_HideActionControls);
            m_CommunicationModule.CommunicationUpdate += new CommunicationUpdateHandler(communicationModule_CommunicationUpdate);
            m_CommunicationModule.ErrorReceived += new Shared.Infra.ErrorEventHandler(communicationModule_ErrorReceived);
            m_CommunicationModule.MeterConnected += new MeterConnectedHandler(communicationModule_MeterConnected);
            m_CommunicationModule.CurrentActionFinished += new CurrentActionFinishedHandler(communicationModule_CurrentActionFinished);
            m_CommunicationModule.CurrentActionStarted += new CurrentActionStartedHandler(communicationModule_CurrentActionStarted);
            m_CommunicationModule.ActionBreak += new ActionBreakHandler(communicationModule_ActionBreak);
            m_CommunicationModule.MeterDisconnected += new MeterDisconnectedHandler(communicationModule_MeterDisconnected);
            m_CommunicationModule.ModeCPasswordIncorrect += new ModeCPasswordIncorrectHandler(communicationModule_ModeCPasswordIncorrect);
            m_CommunicationModule.CleanUpMeterObjectValue += new CleanUpMeterObjectValueHandler(communicationModule_CleanUpMeterObjectValue);
            // Handlers are attached before communication is enabled, so events raised while
            // connecting are already handled.
            Connect();
        }

        private void communicationModule_MeterDisconnected()
        {
            OnMeterDisconnected();
        }

        private void OnMeterDisconnected()
        {
            if (MeterDisconnected != null)
            {
                MeterDisconnected(this, null);
            }
        }

        private void communicationModule_ActionBreak()
        {
            // A break in the current action is reported to subscribers as a finished action.
            OnActionFinished();
        }

        private void communicationModule_CurrentActionStarted(object sender, CurrentActionEventArgs e)
        {
            // Only Clear is reported as a started action; every other action start is ignored.
            switch (e.Action)
            {
                case Action.Clear:
                    OnActionStarted();
                    break;
            }
        }

        private void communicationModule_CurrentActionFinished(object sender, CurrentActionEventArgs e)
        {
            switch (e.Action)
            {
                // For this check only write-only runs raise ActionFinished; a run that is not
                // write-only raises nothing here.
                case Action.CheckBillingPeriodScalerAndUnit:
                    {
                        if (e.WriteOnly)
                        {
                            OnActionFinished();
                        }
                    }
                    break;
                // These two actions always raise ActionFinished; every action not listed in this
                // switch is ignored.
                case Action.GetBillingPeriodCounterAndTime:
                case Action.GetBillingPeriodMultipleValuesProfile:
                    OnActionFinished();
                    break;
            }
        }

        private void communicationModule_MeterConnected(object sender, MeterConnectedEventArgs e)
        {
            // Example: after InitSession the line is the sentinel, so the first connect stores
            // line A. A later connect that reports A does nothing. One that reports B calls
            // Disconnect, which raises a Disconnect update, then raises ForcedDisconnect, and A
            // stays stored.
            if (IdentificationLine != IdentificationNotSet && IdentificationLine != e.IdentificationLine)
            {
                Disconnect(false);
                ForcedDisconnect?.Invoke();
            }
            else if (IdentificationLine == IdentificationNotSet)
            {
                IdentificationLine = e.IdentificationLine;
            }
        }

        private void communicationModule_ErrorReceived(object sender, Shared.Infra.ErrorEventArgs e)
        {
            // These IDs are treated as forcing a disconnect. Subscribers get ForcedDisconnect,
            // then a Disconnect session update, then the error through
            // ConnectionForcedDisconnectError; DisconnectFromDevice is not called here. Any other
            // ID goes only to ConnectionError.
            if (e.ID == 103 ||
                e.ID == 1 ||
                e.ID == 2 ||
                e.ID == 3 ||
                e.ID == 4)
            {
                ForcedDisconnect?.Invoke();
                OnMeterSessionUpdated(MeterSessionEventArgsEnum.Disconnect, false);
                OnConnectionForcedDisconnectError(e);
            }
            else
            {
                OnConnectionError(e);
            }
        }

        private void communicationModule_CommunicationUpdate(object sender, CommunicationUpdateEventArgs e)
        {
            // Action names must match exactly and case-sensitively; unknown names are ignored.
            // Order matters for handlers that read IsConnected: on "Open", "Closed" and "Closing"
            // the event fires before the flag changes, so they see the old value, while on
            // "Opening" they already see true.
            switch (e.Action)
            {
                case "Open":
                    OnConnectionStatusChanged(true);
                    m_IsConnected = true;
                    break;
                case "Opening":
                    m_IsConnected = true;
                    OnConnectionStatusOpening();
                    break;
                case "Closed":
                    OnConnectionStatusChanged(false);
                    m_IsConnected = false;
                    break;
                case "Closing":
                    OnConnectionStatusClosing();
                    m_IsConnected = false;
                    break;
                default:
                    break;
            }
        }

        private void communicationModule_ModeCPasswordIncorrect()
        {
            ModeCPasswordIncorrect = true;
        }

        private void communicationModule_HideActionControls()
        {
            OnHideActionControlsOnDataControl();
        }

        private void communicationModule_CleanUpMeterObjectValue()
        {
            // Runs at most once for each stored value, because the reference is cleared after
            // cleanup; when nothing is stored it does nothing.
            if (m_CurrentMeterObjectValue != null)
            {
                m_CurrentMeterObjectValue.CleanUpMeterObjectValue();
                m_CurrentMeterObjectValue = null;
            }
        }

        private void CreateConnectionStack()
        {
            var settings = new Fenrinor.Business.UserSession.UserConnectionSettings();
            var connections = this.m_ConnectionFactory.CreateConnectionStack(settings.LoadUserConnectionSettings());
            TopConnection = connections;
        }

        private void ParseIdentificationLine(MeterType meterType)
        {
            // Returns without touching any property when the type has no regex, the line is empty,
            // or the regex does not match. The "not set" sentinel is not empty, so it is still
            // matched against the regex.
            if (string.IsNullOrEmpty(meterType.mtVDEWRegEx) ||
                string.IsNullOrEmpty(IdentificationLine))
            {
                return;
            }

            // The pattern is compiled on every call; an invalid pattern makes the Regex
            // constructor throw ArgumentException back to the SelectedMeterType setter.
            Regex regEx = new Regex(meterType.mtVDEWRegEx);
            var match = regEx.Match(IdentificationLine);
            if (!match.Success)
            {
                return;
            }

            // Each property is overwritten only when its named group captured exactly once. A
            // group name missing from the regex has zero captures, so that property keeps the
            // value an earlier meter type set. Example: a regex with ManufacturerCode and
            // MeterTypeCode but no Speed group updates both codes and leaves Speed as it was.
            var manufacturerCode = match.Groups["ManufacturerCode"];
            if (manufacturerCode.Captures.Count == 1)
            {
                ManufacturerCode = manufacturerCode.Captures[0].Value;
            }
            var meterTypeCode = match.Groups["MeterTypeCode"];
            if (meterTypeCode.Captures.Count == 1)
            {
                TypeCode = meterTypeCode.Captures[0].Value;
            }
            var speed = match.Groups["Speed"];
            if (speed.Captures.Count == 1)
            {
                Speed = speed.Captures[0].Value;
            }
            var serialNumber = match.Groups["SerialNumber"];
            if (serialNumber.Captures.Count == 1)
            {
                SerialNumber = serialNumber.Captures[0].Value;
            }
        }

        /// <summary>
        /// Only raises ModeCPasswordIncorrectActionFinished; the ModeCPasswordIncorrect flag is
        /// left unchanged.
        /// </summary>
        public void ModeCPasswordIsIncorrect()
        {
            OnModeCPasswordIncorrectActionFinished();
        }

        public void Connect()
        {
            // Connect is raised right after communication is enabled, without waiting for an
            // "Open" update; m_IsConnected changes only through CommunicationUpdate.
            m_CommunicationModule.EnableFrameworkForCommunication();
            OnMeterSessionUpdated(MeterSessionEventArgsEnum.Connect, false);
        }

        /// <summary>
        /// Before InitSession there is no module, so only the Disconnect session update is raised.
        /// </summary>
        public void Disconnect(bool intermediate = false)
        {
            this.m_CommunicationModule?.DisconnectFromDevice();
            OnMeterSessionUpdated(MeterSessionEventArgsEnum.Disconnect, intermediate);
        }

        /// <summary>
        /// Unlike Disconnect, this raises ConnectionStatusResetting and no session update.
        /// </summary>
        public void Reset()
        {
            this.m_CommunicationModule?.DisconnectFromDevice();
            OnConnectionStatusResetting();
        }

        /// <summary>
        /// Every read goes to the meter (nothing is cached here), so forceRead changes nothing;
        /// without isLastItem the read counts as the last of its batch.
        /// </summary>
        public void Read(Shared.Business.Connection.MeterObjectValue meterObjectValue, bool isLastItem = true, bool forceRead = false)
        {
            // Stored for the module's CleanUpMeterObjectValue event; it replaces any earlier
            // value, and that earlier value is not cleaned up.
            m_CurrentMeterObjectValue = meterObjectValue;
            meterObjectValue.Read(m_CommunicationModule, isLastItem);
        }

        /// <summary>
        /// Same as the three-argument overload with isWriteOnly set to false.
        /// </summary>
        public void Write(Shared.Business.Connection.MeterObjectValue meterObjectValue, bool isLastItem)
        {
            Write(meterObjectValue, isLastItem, false);
        }
        public void Write(Shared.Business.Connection.MeterObjectValue meterObjectValue, bool isLastItem, bool isWriteOnly)
        {
            // Stored before the write so that a later CleanUpMeterObjectValue event cleans up this
            // value.
            m_CurrentMeterObjectValue = meterObjectValue;
            meterObjectValue.Write(m_CommunicationModule, isLastItem, isWriteOnly);
        }
    }
}
