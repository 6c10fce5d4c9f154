/*
 * Drives a device connection through a hierarchical state machine built on the smartstate StateMgr
 * and BaseState classes. ConnectionSS owns the shared context and one top state,
 * Connection_ConnectionSS, whose children Idle, Connecting, Connected and Disconnecting each trap
 * a few FSMMessages codes and pass the rest to the base handler. A transition runs executeExit
 * toward the target, then any effect (firing a ConnApi event on the context), then executeEntry.
 * Entry actions do the real work through the context, which must answer with ConnectionSuccess,
 * Fail or DisconnectSuccessful for the machine to move on.
 */
using System;
using smartstate;
using log4net;

namespace Connection_SS
{
    public partial class FSMMessages
    {
        /// <summary>
        /// These are enum values, separate from the int message codes below; Action.Disconnect and
        /// FSMMessages.Disconnect share a name but are different things and cannot be swapped in a
        /// switch on mesg.message.
        /// </summary>
        public enum Action
        {
            None,
            KeepAlive,
            Read,
            Write,
            Open,
            Close,
            Disconnect,
            ConnectToDevice,
            BillingData,
            ProgrammingMode,
            Password,
            Break,
            Clear,
            CheckBillingPeriodScalerAndUnit,
            GetBillingPeriodCounterAndTime,
            GetBillingPeriodMultipleValuesProfile
        };
        /// <summary>
        /// Integer codes matched against Mesg.message in each state's onMessage switch. They must
        /// stay distinct: two equal values used as case labels in one switch would not compile, and
        /// equal values in different states would make one message trigger both meanings.
        /// </summary>
        public const int  Connect = 0;
        public const int  ConnectionSuccess = 1;
        public const int  Fail = 2;
        public const int  Disconnect = 3;
        public const int  ActionStart = 4;
        public const int  KeepAlive = 5;
        public const int  MajorError = 6;
        public const int  MinorError = 7;
        public const int  ActionFinished = 8;
        public const int  ReconnectSuccess = 9;
        public const int  FailureOpen = 10;
        public const int  FailureReconnect = 11;
        public const int  ReadFailure = 12;
        public const int  DisconnectSuccessful = 13;
        public const int  InternalFailure = 14;
    }


    /// <summary>
    /// Root manager: holds the context every state reads and registers the single top-level state
    /// as the entry in its concurrent state list.
    /// </summary>
    internal class ConnectionSS : StateMgr
    {
        public ConnectionSS( Shared.Connection.ICtxConnection ctx, Boolean startMachine ) : base("ConnectionSS")
        {
            myCtx = ctx;
            // The top state builds its whole tree of child states in its constructor, so the tree
            // exists before start() is called.
            myConcStateList.Add(new Connection_ConnectionSS("Connection_ConnectionSS", null, this));
            // When startMachine is false the machine is built but not started, and the caller must
            // call start() itself.
            if (startMachine)
                start();
        }

        /// <summary>
        /// States reach DoConnect, DoDisconnect, DoFireEvent and the retry resets through this
        /// accessor; it returns the reference given to the constructor.
        /// </summary>
        public Shared.Connection.ICtxConnection getCtx()
        {
            return myCtx;
        }

        Shared.Connection.ICtxConnection myCtx;
    };

    /// <summary>
    /// Common base for every state here. It supplies empty handlers that the concrete states hide
    /// with new methods of the same name, each called only from that state's own onMessage switch.
    /// </summary>
    internal class ConnectionBaseState : BaseState
    {
        /// <summary>
        /// Same manager object as the base class's myMgr, but typed as ConnectionSS so getCtx is
        /// reachable without a cast.
        /// </summary>
        protected ConnectionSS my_Mgr;
        /// <summary>
        /// The Boolean is not read; it only gives a signature distinct from the three-argument
        /// constructors of the subclasses.
        /// </summary>
        protected ConnectionBaseState(String name,BaseState parent,ConnectionSS mgr,Boolean dummy) : base(name,parent,mgr)
        {
            my_Mgr = mgr;
        }

        /// <summary>
        /// Default no-op handlers, hidden by the same-named new methods in the states that trap
        /// each code.
        /// </summary>
        protected void onFSMMessages_ConnectMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_ConnectionSuccessMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_FailMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_DisconnectSuccessfulMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_DisconnectMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_InternalFailureMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_ReadFailureMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_ActionStartMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_KeepAliveMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_MajorErrorMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_MinorErrorMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_ActionFinishedMessage(Mesg mesg)
        {
        }

        protected void onFSMMessages_ReconnectSuccessMessage(Mesg mesg)
        {
        }

    }

    /// <summary>
    /// Top composite state. Its children are themselves subclasses of it, which is why the
    /// four-argument constructor exists.
    /// </summary>
    internal class Connection_ConnectionSS : ConnectionBaseState
    {
        /// <summary>
        /// Only this three-argument form creates children and marks the state with eSuper, as
        /// Connected_Connection does for its own children.
        /// </summary>
        public Connection_ConnectionSS(String name,BaseState parent,ConnectionSS mgr) : base(name,parent,mgr,false)
        {
            myHistory = false;
            mySubStates.Add(new Idle_Connection("Idle_Connection", this, mgr));
            mySubStates.Add(new Connecting_Connection("Connecting_Connection", this, mgr));
            mySubStates.Add(new Disconnecting_Connection("Disconnecting_Connection", this, mgr));
            mySubStates.Add(new Connected_Connection("Connected_Connection", this, mgr));
            setType(eSuper);
        }
        /// <summary>
        /// Child constructors chain here; chaining to the three-argument form would build a fresh
        /// set of children inside every child, recursing without end.
        /// </summary>
        public Connection_ConnectionSS(String name,BaseState parent,ConnectionSS mgr,Boolean dummy) : base(name,parent,mgr,dummy){}
        public override void onEntry()
        {
            myMgr.debugLog("Connection_ConnectionSS <onEntry>");
        }

        public override void onExit()
        {
            myMgr.debugLog("Connection_ConnectionSS <onExit>");
        }

        public override void onMessage(Mesg mesg)
        {
            // Traps no codes itself; every message goes to the framework's handler.
            base.onMessage(mesg);
        }

    }

    /// <summary>
    /// Resting state, entered again after a failed connect or a finished disconnect; only Connect
    /// leaves it.
    /// </summary>
    internal class Idle_Connection : Connection_ConnectionSS
    {
        public Idle_Connection(String name,BaseState parent,ConnectionSS mgr) : base(name,parent,mgr,false)
        {
            myHistory = false;
        }
        public Idle_Connection(String name,BaseState parent,ConnectionSS mgr,Boolean dummy) : base(name,parent,mgr,dummy){}
        public override void onEntry()
        {
            myMgr.debugLog("Idle_Connection <onEntry>");
            // Runs on every entry, including return from Fail or DisconnectSuccessful, so a new
            // Connect starts from a reinitialised context with both retry counters reset.
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            {
                ctxInstance.DoInitialize();
                ctxInstance.ResetReconnectionRetries();
                ctxInstance.ResetCommunicationRetries();
            }
        }

        public override void onExit()
        {
            myMgr.debugLog("Idle_Connection <onExit>");
        }

        public override void onMessage(Mesg mesg)
        {
            switch (mesg.message)
            {
            case FSMMessages.Connect:
                onFSMMessages_ConnectMessage(mesg);
                break;
            default:
                base.onMessage(mesg);
                break;
            }
        }

        /// <summary>
        /// Idle to Connecting with no effect; Connecting's entry then calls DoConnect.
        /// </summary>
        protected new void onFSMMessages_ConnectMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Idle_Connection FSMMessages.Connect <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Idle_Connection FSMMessages.Connect <executing exit>");
                    // executeExit returns the state from which executeEntry continues into the
                    // target; the two calls must stay paired and in this order, with any effect
                    // placed between them.
                    BaseState tran = my_Mgr.executeExit("Idle_Connection", "Connecting_Connection");
                    myMgr.debugLog("Idle_Connection FSMMessages.Connect <executing effect>");
                    myMgr.debugLog("Idle_Connection FSMMessages.Connect <executing entry>");
                    my_Mgr.executeEntry(tran, "Connecting_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }
    }

    /// <summary>
    /// Waits for the outcome of DoConnect; the context must post ConnectionSuccess or Fail to leave
    /// this state.
    /// </summary>
    internal class Connecting_Connection : Connection_ConnectionSS
    {
        public Connecting_Connection(String name,BaseState parent,ConnectionSS mgr) : base(name,parent,mgr,false)
        {
            myHistory = false;
        }
        public Connecting_Connection(String name,BaseState parent,ConnectionSS mgr,Boolean dummy) : base(name,parent,mgr,dummy){}
        public override void onEntry()
        {
            myMgr.debugLog("Connecting_Connection <onEntry>");
            // The connect is started on every entry, so each pass from Idle through Connect starts
            // a new attempt.
            my_Mgr.getCtx().DoConnect();
        }

        public override void onExit()
        {
            myMgr.debugLog("Connecting_Connection <onExit>");
        }

        public override void onMessage(Mesg mesg)
        {
            switch (mesg.message)
            {
            case FSMMessages.ConnectionSuccess:
                onFSMMessages_ConnectionSuccessMessage(mesg);
                break;
            case FSMMessages.Fail:
                onFSMMessages_FailMessage(mesg);
                break;
            default:
                base.onMessage(mesg);
                break;
            }
        }

        /// <summary>
        /// Moves to the composite Connected state, whose three children are built in its
        /// constructor.
        /// </summary>
        protected new void onFSMMessages_ConnectionSuccessMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Connecting_Connection FSMMessages.ConnectionSuccess <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Connecting_Connection FSMMessages.ConnectionSuccess <executing exit>");
                    BaseState tran = my_Mgr.executeExit("Connecting_Connection", "Connected_Connection");
                    myMgr.debugLog("Connecting_Connection FSMMessages.ConnectionSuccess <executing effect>");
                    myMgr.debugLog("Connecting_Connection FSMMessages.ConnectionSuccess <executing entry>");
                    my_Mgr.executeEntry(tran, "Connected_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }

        /// <summary>
        /// A failed open goes back to Idle rather than retrying here.
        /// </summary>
        protected new void onFSMMessages_FailMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Connecting_Connection FSMMessages.Fail <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Connecting_Connection FSMMessages.Fail <executing exit>");
                    BaseState tran = my_Mgr.executeExit("Connecting_Connection", "Idle_Connection");
                    myMgr.debugLog("Connecting_Connection FSMMessages.Fail <executing effect>");
                    // The effect runs after Connecting's exit and before Idle's entry, so
                    // listeners see FailureOpen before the context is reinitialised and its
                    // retries are reset.
                    ctxInstance.DoFireEvent(Shared.Connection.ConnApi.Event.FailureOpen);
                    myMgr.debugLog("Connecting_Connection FSMMessages.Fail <executing entry>");
                    my_Mgr.executeEntry(tran, "Idle_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }
    }

    /// <summary>
    /// Waits for DoDisconnect to finish; only DisconnectSuccessful leaves it, and other codes go to
    /// the framework handler.
    /// </summary>
    internal class Disconnecting_Connection : Connection_ConnectionSS
    {
        public Disconnecting_Connection(String name,BaseState parent,ConnectionSS mgr) : base(name,parent,mgr,false)
        {
            myHistory = false;
        }
        public Disconnecting_Connection(String name,BaseState parent,ConnectionSS mgr,Boolean dummy) : base(name,parent,mgr,dummy){}
        public override void onEntry()
        {
            myMgr.debugLog("Disconnecting_Connection <onEntry>");
            // Every path into this state comes from Connected, so the disconnect always acts on a
            // link that was opened.
            my_Mgr.getCtx().DoDisconnect();
        }

        public override void onExit()
        {
            myMgr.debugLog("Disconnecting_Connection <onExit>");
        }

        public override void onMessage(Mesg mesg)
        {
            switch (mesg.message)
            {
            case FSMMessages.DisconnectSuccessful:
                onFSMMessages_DisconnectSuccessfulMessage(mesg);
                break;
            default:
                base.onMessage(mesg);
                break;
            }
        }

        /// <summary>
        /// Returns to Idle, whose entry reinitialises the context ready for the next Connect.
        /// </summary>
        protected new void onFSMMessages_DisconnectSuccessfulMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Disconnecting_Connection FSMMessages.DisconnectSuccessful <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Disconnecting_Connection FSMMessages.DisconnectSuccessful <executing exit>");
                    BaseState tran = my_Mgr.executeExit("Disconnecting_Connection", "Idle_Connection");
                    myMgr.debugLog("Disconnecting_Connection FSMMessages.DisconnectSuccessful <executing effect>");
                    myMgr.debugLog("Disconnecting_Connection FSMMessages.DisconnectSuccessful <executing entry>");
                    my_Mgr.executeEntry(tran, "Idle_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }
    }

    /// <summary>
    /// Composite state for the live link; it traps the three codes that end the connection and
    /// hands other codes to the framework handler.
    /// </summary>
    internal class Connected_Connection : Connection_ConnectionSS
    {
        public Connected_Connection(String name,BaseState parent,ConnectionSS mgr) : base(name,parent,mgr,false)
        {
            myHistory = false;
            // Child states of the live link; the three codes trapped below are handled here in
            // Connected_Connection's own switch.
            mySubStates.Add(new NoCommunication_Connected("NoCommunication_Connected", this, mgr));
            mySubStates.Add(new Communication_Connected("Communication_Connected", this, mgr));
            mySubStates.Add(new Reconnecting_Connected("Reconnecting_Connected", this, mgr));
            setType(eSuper);
        }
        public Connected_Connection(String name,BaseState parent,ConnectionSS mgr,Boolean dummy) : base(name,parent,mgr,dummy){}
        public override void onEntry()
        {
            myMgr.debugLog("Connected_Connection <onEntry>");
        }

        public override void onExit()
        {
            myMgr.debugLog("Connected_Connection <onExit>");
        }

        public override void onMessage(Mesg mesg)
        {
            switch (mesg.message)
            {
            case FSMMessages.Disconnect:
                onFSMMessages_DisconnectMessage(mesg);
                break;
            case FSMMessages.InternalFailure:
                onFSMMessages_InternalFailureMessage(mesg);
                break;
            case FSMMessages.ReadFailure:
                onFSMMessages_ReadFailureMessage(mesg);
                break;
            default:
                base.onMessage(mesg);
                break;
            }
        }

        /// <summary>
        /// A requested close: moves to Disconnecting without firing any event, unlike the two
        /// failure handlers below.
        /// </summary>
        protected new void onFSMMessages_DisconnectMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Connected_Connection FSMMessages.Disconnect <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Connected_Connection FSMMessages.Disconnect <executing exit>");
                    BaseState tran = my_Mgr.executeExit("Connected_Connection", "Disconnecting_Connection");
                    myMgr.debugLog("Connected_Connection FSMMessages.Disconnect <executing effect>");
                    myMgr.debugLog("Connected_Connection FSMMessages.Disconnect <executing entry>");
                    my_Mgr.executeEntry(tran, "Disconnecting_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }

        /// <summary>
        /// A failure while connected is handled as a disconnect, not a reconnect.
        /// </summary>
        protected new void onFSMMessages_InternalFailureMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Connected_Connection FSMMessages.InternalFailure <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Connected_Connection FSMMessages.InternalFailure <executing exit>");
                    BaseState tran = my_Mgr.executeExit("Connected_Connection", "Disconnecting_Connection");
                    myMgr.debugLog("Connected_Connection FSMMessages.InternalFailure <executing effect>");
                    // Listeners get the Disconnect event before Disconnecting's entry calls
                    // DoDisconnect; a later DisconnectSuccessful then brings the machine back to
                    // Idle.
                    ctxInstance.DoFireEvent(Shared.Connection.ConnApi.Event.Disconnect);
                    myMgr.debugLog("Connected_Connection FSMMessages.InternalFailure <executing entry>");
                    my_Mgr.executeEntry(tran, "Disconnecting_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }

        /// <summary>
        /// Same target and effect as InternalFailure; the two handlers differ only in the code that
        /// triggers them.
        /// </summary>
        protected new void onFSMMessages_ReadFailureMessage(Mesg mesg)
        {
            Shared.Connection.ICtxConnection ctxInstance = my_Mgr.getCtx();
            int result = 1;
            {
                myMgr.debugLog("Connected_Connection FSMMessages.ReadFailure <message trapped>");
                if (result != 0)
                {
                    myMgr.debugLog("Connected_Connection FSMMessages.ReadFailure <executing exit>");
                    BaseState tran = my_Mgr.executeExit("Connected_Connection", "Disconnecting_Connection");
                    myMgr.debugLog("Connected_Connection FSMMessages.ReadFailure <executing effect>");
                    ctxInstance.DoFireEvent(Shared.Connection.ConnApi.Event.Disconnect);
                    myMgr.debugLog("Connected_Connection FSMMessages.ReadFailure <executing entry>");
                    my_Mgr.executeEntry(tran, "Disconnecting_Connection");
                    return;
                }
            }
            base.onMessage(mesg);
        }
    }
}
