/*
 * Handles the connected substate in which an action runs: entering it executes the context's
 * selected action, and the next message decides where the machine goes. A major error, or a minor
 * error once no communication retry is allowed, resets the retry count and moves to
 * Reconnecting_Connected. A minor error while retries are allowed only logs and stays here.
 * ActionFinished clears retries and the selected action and returns to NoCommunication_Connected.
 * Each transition runs executeExit, then its effect, then executeEntry on the state executeExit
 * returned; other messages reach the Connected_Connection base.
 */
using smartstate;
using Fenrinor.ConnectionFramework;

namespace Connection_SS
{
	class Communication_Connected : Connected_Connection
	{
		/// <summary>
		/// Sets myHistory to false after the base constructor runs; the four-argument constructor
		/// below leaves it as the base sets it and passes dummy through.
		/// </summary>
		public Communication_Connected(string name, BaseState parent, ConnectionSS mgr) : base(name, parent, mgr, false) {
			myHistory = false;
		}

		public Communication_Connected(string name, BaseState parent, ConnectionSS mgr, bool dummy) : base(name, parent, mgr, dummy) {
		}

		public override void onEntry() {
			myMgr.debugLog("Communication_Connected <onEntry>");
			ICtxConnection ctx = my_Mgr.getCtx();
			// The selected action is read from the context, so it must be set before this state is
			// entered, as WriteText and WriteBytes do before firing ActionStart.
			ctx.DoExecute( ctx.GetSelectedAction() );
		}

		public override void onExit() {
			myMgr.debugLog("Communication_Connected <onExit>");
		}

		public override void onMessage(Mesg mesg) {

		switch (mesg.message) {
			case FSMMessages.MajorError:
				this.onFSMMessages_MajorErrorMessage(mesg); 
				break;
			case FSMMessages.MinorError:
				this.onFSMMessages_MinorErrorMessage(mesg); 
				break;
			case FSMMessages.ActionFinished:
				this.onFSMMessages_ActionFinishedMessage(mesg); 
				break;
			default:
				base.onMessage( mesg );
				break;
			}
		}
				protected void onFSMMessages_MajorErrorMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("Communication_Connected FSMMessages.MajorError <message trapped>");
			if( isWithinZeroSubsection ) { 
				myMgr.debugLog("Communication_Connected FSMMessages.MajorError <executing exit>");
			// The effect sits between exit and entry, so the retry count is reset after leaving
			// this state and before Reconnecting_Connected's onEntry starts a reconnect.
			BaseState cs = my_Mgr.executeExit("Communication_Connected", "Reconnecting_Connected");
			myMgr.debugLog("Communication_Connected FSMMessages.MajorError <executing effect>");  ctx.ResetCommunicationRetries(); 
			myMgr.debugLog("Communication_Connected FSMMessages.MajorError <executing entry>");
			 my_Mgr.executeEntry(cs, "Reconnecting_Connected"); 
			}  else  base.onMessage(mesg);

		}
		protected void onFSMMessages_MinorErrorMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("Communication_Connected FSMMessages.MinorError <message trapped>");
			if( isWithinZeroSubsection ) { 
				// Retries are checked before any state change; with none left this takes the same
				// exit, reset and entry path as a major error.
				if( !ctx.IsCommunicationRetryAllowed() ) { 
				myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing exit>");
			BaseState cs = my_Mgr.executeExit("Communication_Connected", "Reconnecting_Connected");
			myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing effect>");  ctx.ResetCommunicationRetries(); 
			myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing entry>");
			 my_Mgr.executeEntry(cs, "Reconnecting_Connected"); 
			}  else  if( ctx.IsCommunicationRetryAllowed() ) { 
			// With retries still allowed, no exit or entry runs, so the machine stays here and the
			// action is not executed again.
			myMgr.debugLog("Communication_Connected FSMMessages.MinorError <executing effect>");
				 
			}  else  base.onMessage(mesg);
			 }  else  base.onMessage(mesg);

		}
		protected void onFSMMessages_ActionFinishedMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <message trapped>");
			if( isWithinZeroSubsection ) { 
				myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <executing exit>");
			BaseState cs = my_Mgr.executeExit("Communication_Connected", "NoCommunication_Connected");
			myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <executing effect>"); 
			 ctx.ResetCommunicationRetries(); 
			 // The selected action is cleared because NoCommunication_Connected and
			 // Reconnecting_Connected both branch on it later.
			 ctx.SetSelectedAction(FSMMessages.Action.None); 
			myMgr.debugLog("Communication_Connected FSMMessages.ActionFinished <executing entry>");
			 my_Mgr.executeEntry(cs, "NoCommunication_Connected"); 
			}  else  base.onMessage(mesg);

		}
	}
}
