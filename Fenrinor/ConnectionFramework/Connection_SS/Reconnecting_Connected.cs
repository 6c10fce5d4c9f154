/*
 * Handles the connected substate that reconnects: entering it asks the context to reconnect, and
 * the outcome comes back as a ReconnectSuccess or Fail message. On success the reconnection
 * retries are reset, and the selected action picks the next state: NoCommunication_Connected for
 * KeepAlive, Communication_Connected otherwise. On Fail with no reconnection allowed, it fires
 * event 3, resets retries and goes to Idle_Connection. While reconnection is still allowed, it
 * only logs. Other messages go to the Connected_Connection base.
 */
using smartstate;
using Fenrinor.ConnectionFramework;

namespace Connection_SS
{
	class Reconnecting_Connected : Connected_Connection
	{
		public Reconnecting_Connected(string name, BaseState parent, ConnectionSS mgr) : base(name, parent, mgr, false) {
			myHistory = false;
		}

		public Reconnecting_Connected(string name, BaseState parent, ConnectionSS mgr, bool dummy) : base(name, parent, mgr, dummy) {
		}

		public override void onEntry() {
			myMgr.debugLog("Reconnecting_Connected <onEntry>");
			// No result is returned here; the context must fire ReconnectSuccess or Fail before
			// this state moves on.
			my_Mgr.getCtx().DoReconnect();
		}

		public override void onExit() {
			myMgr.debugLog("Reconnecting_Connected <onExit>");
		}

		public override void onMessage(Mesg mesg) {

			switch (mesg.message) {
			case FSMMessages.ReconnectSuccess:
				this.onFSMMessages_ReconnectSuccessMessage(mesg); 
				break;
			case FSMMessages.Fail:
				this.onFSMMessages_FailMessage(mesg); 
				break;
			default:
				base.onMessage( mesg );
				break;
			}
		}
				protected void onFSMMessages_ReconnectSuccessMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <message trapped>");
			if( isWithinZeroSubsection ) { 
				// Every branch resets reconnection retries. Any action other than KeepAlive
				// re-enters Communication_Connected, whose onEntry executes it again.
				if( ctx.GetSelectedAction() == FSMMessages.Action.KeepAlive ) { 
				myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing exit>");
			BaseState cs = my_Mgr.executeExit("Reconnecting_Connected", "NoCommunication_Connected");
			myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing effect>");  ctx.ResetReconnectionRetries(); 
			myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing entry>");
			 my_Mgr.executeEntry(cs, "NoCommunication_Connected"); 
			}  else  if( ctx.GetSelectedAction() != FSMMessages.Action.KeepAlive ) { 
			myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing exit>");
			BaseState cs = my_Mgr.executeExit("Reconnecting_Connected", "Communication_Connected");
			myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing effect>");  ctx.ResetReconnectionRetries(); 
			myMgr.debugLog("Reconnecting_Connected FSMMessages.ReconnectSuccess <executing entry>");
			 my_Mgr.executeEntry(cs, "Communication_Connected"); 
			}  else  base.onMessage(mesg);
			 }  else  base.onMessage(mesg);

		}
		protected void onFSMMessages_FailMessage(Mesg mesg) {
			double wParam = mesg.wParam;
			double lParam = mesg.lParam;
			ICtxConnection ctx = my_Mgr.getCtx();
			bool isWithinZeroSubsection = true;
			myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <message trapped>");
			if( isWithinZeroSubsection ) { 
				if( !ctx.IsReconnectionAllowed() ) { 
				myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing exit>");
			// Event 3 is fired and the retries are reset between exit and entry, so both happen
			// after leaving this state and before Idle_Connection is entered.
			BaseState cs = my_Mgr.executeExit("Reconnecting_Connected", "Idle_Connection");
			myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing effect>"); 
			 ctx.DoFireEvent(3); 
			 ctx.ResetReconnectionRetries(); 
			myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing entry>");
			 my_Mgr.executeEntry(cs, "Idle_Connection"); 
			}  else  if( ctx.IsReconnectionAllowed() ) { 
			// No exit or entry runs here, so onEntry is not repeated and DoReconnect is not called
			// again by this handler.
			myMgr.debugLog("Reconnecting_Connected FSMMessages.Fail <executing effect>");
				 
			}  else  base.onMessage(mesg);
			 }  else  base.onMessage(mesg);

		}
	}
}
