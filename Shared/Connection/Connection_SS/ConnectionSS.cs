/*
 * Defines three substates of a connected link, each of which answers FSM messages by moving to
 * another state. A move is made by calling executeExit on the manager, running any effect, then
 * calling executeEntry. NoCommunication_Connected waits; ActionStart moves to
 * Communication_Connected, whose entry runs the context's DoExecute. ActionFinished brings the
 * machine back after resetting retries and setting the action to None. A MajorError, or a
 * MinorError once communication retries run out, moves to Reconnecting_Connected, whose entry
 * calls DoReconnect. ReconnectSuccess returns according to the selected action, while a Fail with
 * no reconnection left goes to Idle_Connection.
 */
using System;
using Connection_SS;
using Shared.Connection;
using Shared.Infra;
using smartstate;
using Action = Connection_SS.FSMMessages.Action;
using Message = Connection_SS.FSMMessages.Message;

namespace Connection_SS
{

  /// <summary>
  /// Connected state with no action running: it starts actions, answers KeepAlive in place, and
  /// leaves on errors.
  /// </summary>
  class NoCommunication_Connected:Connected_Connection 
  {
        /// <summary>
        /// The three-argument constructor sets myHistory to false; the four-argument one leaves it
        /// to the base.
        /// </summary>
        public NoCommunication_Connected(string name, BaseState parent, ConnectionSS mgr):base(name,parent,mgr, false)
        {
            myHistory = false;
        }
        public NoCommunication_Connected(string name, BaseState parent, ConnectionSS mgr, bool dummy):base(name,parent,mgr, dummy)
        {
        }
        public override void onEntry()
        {
            myMgr.debugLog("NoCommunication_Connected <onEntry>");
            // Runs on every entry, including each return from Communication_Connected after a
            // finished action.
            my_Mgr.getCtx().InitializeKeepAlive();
        }
        public override void onExit()
        {
            myMgr.debugLog("NoCommunication_Connected <onExit>");
        }
        public override void onMessage(Mesg mesg)
        {
          // Each handled message returns at once, so base.onMessage only sees messages this state
          // does not handle.
          if (mesg.message == (int)Message.ActionStart)
          {
            onFSMMessages_ActionStartMessage(mesg);
            return;
          }
          if (mesg.message == (int)Message.KeepAlive)
          {
            onFSMMessages_KeepAliveMessage(mesg);
            return;
          }
          if (mesg.message == (int)Message.MajorError)
          {
            onFSMMessages_MajorErrorMessage(mesg);
            return;
          }
          if (mesg.message == (int)Message.MinorError)
          {
            onFSMMessages_MinorErrorMessage(mesg);
            return;
          }
          base.onMessage(mesg);
        }
        protected void onFSMMessages_ActionStartMessage(Mesg mesg)
        {
            int param = mesg.wParam;
            int param1 = mesg.lParam;
            ICtxConnection ctx = my_Mgr.getCtx();
            bool val = true;
            myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <message trapped>");
            if (val)
            {
                myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <executing exit>");
                // executeExit returns the state object that executeEntry must then be given. Any
                // transition effect runs between the two calls; this one has none.
                BaseState state = my_Mgr.executeExit("NoCommunication_Connected", "Communication_Connected");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <executing effect>");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <executing entry>");
                // Entering Communication_Connected runs DoExecute, so the action must already be
                // selected.
                my_Mgr.executeEntry(state, "Communication_Connected");
                return;
            }
            base.onMessage(mesg);
        }
        protected void onFSMMessages_KeepAliveMessage(Mesg mesg)
        {
            int param = mesg.wParam;
            int param1 = mesg.lParam;
            ICtxConnection ctx = my_Mgr.getCtx();
            bool val = true;
            myMgr.debugLog("NoCommunication_Connected FSMMessages.KeepAlive <message trapped>");
            if (val)
            {
                myMgr.debugLog("NoCommunication_Connected FSMMessages.KeepAlive <executing effect>");
                // The effect runs with no state change, so no exit or entry handler is called.
                ctx.DoKeepAlive();
                return;
            }
            base.onMessage(mesg);
        }
        protected void onFSMMessages_MajorErrorMessage(Mesg mesg)
        {
            int param = mesg.wParam;
            int param1 = mesg.lParam;
            ICtxConnection ctx = my_Mgr.getCtx();
            bool val = true;
            myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <message trapped>");
            if (val)
            {
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <executing exit>");
                // Unlike the same message in Communication_Connected, no retry counter is reset on
                // this path.
                BaseState state = my_Mgr.executeExit("NoCommunication_Connected", "Reconnecting_Connected");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <executing effect>");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <executing entry>");
                my_Mgr.executeEntry(state, "Reconnecting_Connected");
                return;
            }
            base.onMessage(mesg);
        }
        protected void onFSMMessages_MinorErrorMessage(Mesg mesg)
        {
            int param = mesg.wParam;
            int param1 = mesg.lParam;
            ICtxConnection ctx = my_Mgr.getCtx();
            myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <message trapped>");
            // The selected action's integer value picks the target. A value of 0 goes to
            // Reconnecting_Connected. Any other value goes to Communication_Connected, whose entry
            // runs DoExecute for that action again.
            if ((int)ctx.GetSelectedAction() == 0)
            {
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing exit>");
                BaseState state = my_Mgr.executeExit("NoCommunication_Connected", "Reconnecting_Connected");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing effect>");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing entry>");
                my_Mgr.executeEntry(state, "Reconnecting_Connected");
                return;
            }
            if (ctx.GetSelectedAction() != 0)
            {
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing exit>");
                BaseState state1 = my_Mgr.executeExit("NoCommunication_Connected", "Communication_Connected");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing effect>");
                myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing entry>");
                my_Mgr.executeEntry(state1, "Communication_Connected");
                return;
            }
            base.onMessage(mesg);
        }
  }
  /// <summary>
  /// Active state: entry runs the selected action, and the state then waits for ActionFinished or
  /// an error.
  /// </summary>
  class Communication_Connected:Connected_Connection 
  {
		public Communication_Connected(string name, BaseState parent, ConnectionSS mgr):base(name,parent,mgr, false)
		{
			myHistory = false;
		}
		public Communication_Connected(string name, BaseState parent, ConnectionSS mgr, bool dummy):base(name,parent,mgr, dummy)
		{
		}
		public override void onEntry()
    {
      myMgr.debugLog("Communication_Connected <onEntry>");
      ICtxConnection ctx = my_Mgr.getCtx();
      // Runs on each entry, so re-entering after a MinorError or a reconnect repeats the selected
      // action.
      ctx.DoExecute(ctx.GetSelectedAction());
    }
		public override void onExit()
    {
      myMgr.debugLog("Communication_Connected <onExit>");
    }
		public override void onMessage(Mesg mesg)
		{
		  if (mesg.message==(int)Message.MajorError)
		  {
			onFSMMessages_MajorErrorMessage(mesg);
			return;
		  }
		  if (mesg.message==(int)Message.MinorError)
		  {
			onFSMMessages_MinorErrorMessage(mesg);
			return;
		  }
		  if (mesg.message==(int)Message.ActionFinished)
		  {
			onFSMMessages_ActionFinishedMessage(mesg);
			return;
		  }
		  base.onMessage(mesg);
		}
		protected void onFSMMessages_MajorErrorMessage(Mesg mesg)
		{
		  int param = mesg.wParam;
		  int param1 = mesg.lParam;
		  ICtxConnection ctx = my_Mgr.getCtx();	
		  bool val=true;
		  myMgr.debugLog("Communication_Connected FSMMessages.MajorError <message trapped>");
          if (val)
				{
				  myMgr.debugLog("Communication_Connected FSMMessages.MajorError <executing exit>");
				  BaseState state = my_Mgr.executeExit("Communication_Connected","Reconnecting_Connected");
                  myMgr.debugLog("Communication_Connected FSMMessages.MajorError <executing effect>");
                  // The communication retry counter is reset here so it does not carry into the
                  // next attempt.
                  ctx.ResetCommunicationRetries();
                  myMgr.debugLog("Communication_Connected FSMMessages.MajorError <executing entry>");
                  my_Mgr.executeEntry(state,"Reconnecting_Connected");
				  return;
				}
				base.onMessage(mesg);
		}
		protected void onFSMMessages_MinorErrorMessage(Mesg mesg)
		{
		  int param = mesg.wParam;
		  int param1 = mesg.lParam;
          ICtxConnection ctx = my_Mgr.getCtx();
		  myMgr.debugLog("Communication_Connected FSMMessages.MinorError <message trapped>");
		  // With no retries left, the state resets the counter and moves to
		  // Reconnecting_Connected. With retries left it only logs and stays, and DoExecute is not
		  // run again here.
		  if (!ctx.IsCommunicationRetryAllowed())
          {
            myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing exit>");
            BaseState state = my_Mgr.executeExit("Communication_Connected", "Reconnecting_Connected");
            myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing effect>");
            ctx.ResetCommunicationRetries();
            myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing entry>");
            my_Mgr.executeEntry(state, "Reconnecting_Connected");
            return;
          }
          // IsCommunicationRetryAllowed is called a second time here.
          if (ctx.IsCommunicationRetryAllowed())
          {
            myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing effect>");
            return;
          }
          base.onMessage(mesg);
		}
		protected void onFSMMessages_ActionFinishedMessage(Mesg mesg)
		{
		  int param = mesg.wParam;
		  int param1 = mesg.lParam;
		  ICtxConnection ctx = my_Mgr.getCtx();	
		  bool val=true;
		  myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <message trapped>");
          if (val)
				{
                  myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <executing exit>");
				  BaseState state = my_Mgr.executeExit("Communication_Connected","NoCommunication_Connected");
                  myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <executing effect>");
                  // Both the retry count and the selected action are cleared, so the idle state
                  // starts from Action.None.
                  ctx.ResetCommunicationRetries();
                  ctx.SetSelectedAction(Action.None);
                  myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <executing entry>");
                  my_Mgr.executeEntry(state,"NoCommunication_Connected");
				  return;
				}
				base.onMessage(mesg);
		}
  }
  /// <summary>
  /// Recovery state: entry calls DoReconnect, and the state then handles ReconnectSuccess and Fail.
  /// </summary>
  class Reconnecting_Connected:Connected_Connection 
  {
		public Reconnecting_Connected(string name, BaseState parent, ConnectionSS mgr):base(name,parent,mgr, false)
		{
			myHistory = false;
		}
		public Reconnecting_Connected(string name, BaseState parent, ConnectionSS mgr, bool dummy):base(name,parent,mgr, dummy)
		{
		}
		public override void onEntry()
    {
      myMgr.debugLog("Reconnecting_Connected <onEntry>");
      // Runs only on entry, so staying here after an allowed Fail does not call DoReconnect again.
      my_Mgr.getCtx().DoReconnect();
    }
		public override void onExit()
    {
      myMgr.debugLog("Reconnecting_Connected <onExit>");
    }
		public override void onMessage(Mesg mesg)
		{
		  if (mesg.message==(int)Message.ReconnectSuccess)
		  {
			onFSMMessages_ReconnectSuccessMessage(mesg);
			return;
		  }
		  if (mesg.message==(int)Message.Fail)
		  {
			onFSMMessages_FailMessage(mesg);
			return;
		  }
		  base.onMessage(mesg);
		}
		protected void onFSMMessages_ReconnectSuccessMessage(Mesg mesg)
		{
		  int param = mesg.wParam;
		  int param1 = mesg.lParam;
          var ctx = my_Mgr.getCtx();
          myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <message trapped>");
          // A KeepAlive action returns to the idle state. Any other action, None included, goes to
          // Communication_Connected, whose entry runs DoExecute again.
          if (ctx.GetSelectedAction() == Action.KeepAlive)
          {
            myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing exit>");
            BaseState state = my_Mgr.executeExit("Reconnecting_Connected", "NoCommunication_Connected");
            myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing effect>");
            ctx.ResetReconnectionRetries();
            myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing entry>");
            my_Mgr.executeEntry(state, "NoCommunication_Connected");
            return;
          }
          if (ctx.GetSelectedAction() != Action.KeepAlive)
          {
            myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing exit>");
            BaseState state1 = my_Mgr.executeExit("Reconnecting_Connected", "Communication_Connected");
            myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing effect>");
            ctx.ResetReconnectionRetries();
            myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing entry>");
            my_Mgr.executeEntry(state1, "Communication_Connected");
            return;
          }
          base.onMessage(mesg);
		}
		protected void onFSMMessages_FailMessage(Mesg mesg)
		{
		  int param = mesg.wParam;
		  int param1 = mesg.lParam;
		  ICtxConnection ctx = my_Mgr.getCtx();	
		  myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <message trapped>");
		  // With no reconnection allowed, the link moves to Idle_Connection. On the way it raises
		  // FailureReconnect through DoFireEvent and resets the reconnection counter.
		  if (!ctx.IsReconnectionAllowed())
				{
                  myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing exit>");
                  BaseState state = my_Mgr.executeExit("Reconnecting_Connected","Idle_Connection");
                  myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing effect>");
                  ctx.DoFireEvent((int)Do.Event.FailureReconnect);
                  ctx.ResetReconnectionRetries();
                  myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing entry>");
                  my_Mgr.executeEntry(state,"Idle_Connection");
				  return;
				}
				// With reconnections still allowed, only a log line is written and the state stays
				// where it is.
				if (ctx.IsReconnectionAllowed())
				{
                  myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing effect>");
				  return;
				}
				base.onMessage(mesg);
		}
  }
  }
