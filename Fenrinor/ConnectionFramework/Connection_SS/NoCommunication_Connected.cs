/*
 * Handles the connected substate with no action in progress: entering it prepares keep-alive, and
 * KeepAlive messages call DoKeepAlive without leaving the state. ActionStart moves to
 * Communication_Connected, whose entry executes the selected action. A major error moves to
 * Reconnecting_Connected with no effect. A minor error is routed by the selected action: if it
 * compares equal to zero, to Reconnecting_Connected, otherwise back to Communication_Connected.
 * Transitions keep the executeExit, effect, executeEntry order; unhandled messages go to the
 * Connected_Connection base.
 */
using smartstate;
using Fenrinor.ConnectionFramework;

namespace Connection_SS
{

	class NoCommunication_Connected : Connected_Connection
	{
		/// <summary>
		/// Sets myHistory to false after the base constructor runs; the four-argument constructor
		/// leaves it as the base sets it.
		/// </summary>
		public NoCommunication_Connected(string name, BaseState parent, ConnectionSS mgr) : base(name, parent, mgr, false) {
			myHistory = false;
		}

		public NoCommunication_Connected(string name, BaseState parent, ConnectionSS mgr, bool dummy) : base(name, parent, mgr, dummy) {
		}

		public override void onEntry() {
			myMgr.debugLog("NoCommunication_Connected <onEntry>");


			// Keep-alive is prepared on entry, before any KeepAlive message is handled in this
			// state.
			my_Mgr.getCtx().InitializeKeepAlive();
		}
			


		public override void onExit() {
			myMgr.debugLog("NoCommunication_Connected <onExit>");
		}

		public override void onMessage(Mesg mesg) {

			switch (mesg.message) {
			case FSMMessages.ActionStart:
				this.onFSMMessages_ActionStartMessage(mesg); 
				break;
			case FSMMessages.KeepAlive:
				this.onFSMMessages_KeepAliveMessage(mesg); 
				break;
			case FSMMessages.MajorError:
				this.onFSMMessages_MajorErrorMessage(mesg); 
				break;
			case FSMMessages.MinorError:
				this.onFSMMessages_MinorErrorMessage(mesg); 
				break;
			default:
				base.onMessage( mesg );
				break;
			}
		}
				protected void onFSMMessages_ActionStartMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <message trapped>");
			if( isWithinZeroSubsection ) { 
				myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <executing exit>");
			// This transition has no effect step. The action must already be selected in the
			// context, because Communication_Connected's onEntry executes it at once.
			BaseState cs = my_Mgr.executeExit("NoCommunication_Connected", "Communication_Connected");
			myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <executing effect>"); 
			myMgr.debugLog("NoCommunication_Connected FSMMessages.ActionStart <executing entry>");
			 my_Mgr.executeEntry(cs, "Communication_Connected"); 
			}  else  base.onMessage(mesg);

		}
		protected void onFSMMessages_KeepAliveMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("NoCommunication_Connected FSMMessages.KeepAlive <message trapped>");
			if( isWithinZeroSubsection ) { 
				myMgr.debugLog("NoCommunication_Connected FSMMessages.KeepAlive <executing effect>");
				// KeepAlive is handled without exit or entry, so the state stays the same and
				// InitializeKeepAlive is not called again.
				ctx.DoKeepAlive(); 
			}  else  base.onMessage(mesg);

		}
		protected void onFSMMessages_MajorErrorMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <message trapped>");
			if( isWithinZeroSubsection ) { 
				myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <executing exit>");
			// Unlike the same message in Communication_Connected, no retry count is reset before
			// reconnecting.
			BaseState cs = my_Mgr.executeExit("NoCommunication_Connected", "Reconnecting_Connected");
			myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <executing effect>"); 
			myMgr.debugLog("NoCommunication_Connected FSMMessages.MajorError <executing entry>");
			 my_Mgr.executeEntry(cs, "Reconnecting_Connected"); 
			}  else  base.onMessage(mesg);

		}
		protected void onFSMMessages_MinorErrorMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();

			myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <message trapped>");

			// The selected action picks the target. If it compares equal to zero, the machine
			// reconnects. Any other value goes back to Communication_Connected, whose onEntry
			// executes that action again.
			if (ctx.GetSelectedAction() == 0) {
				myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing exit>");
				var cs = my_Mgr.executeExit("NoCommunication_Connected", "Reconnecting_Connected");

				myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing effect>");
				myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing entry>");

				my_Mgr.executeEntry(cs, "Reconnecting_Connected");
			} 
			else if (ctx.GetSelectedAction() != 0) {
				myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing exit>");
				var cs = my_Mgr.executeExit("NoCommunication_Connected", "Communication_Connected");

				myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing effect>");
				myMgr.debugLog("NoCommunication_Connected FSMMessages.MinorError <executing entry>");

				my_Mgr.executeEntry(cs, "Communication_Connected");
			} 
			else {
				base.onMessage(mesg);
			}
		}
	}
}
