using System;
using System.Collections.Generic;

namespace smartstate
{
    /// <summary>
    /// A state of a hierarchical state machine. A substate class derives from its parent state's
    /// class and passes unhandled messages on with base.onMessage, so the manager gives each message
    /// to the active leaf only. Parents add their substates themselves; the first one added is the
    /// initial substate.
    /// </summary>
    public class BaseState
    {
        public const int eSimple = 0;
        public const int eSuper = 1;

        protected bool myHistory;
        protected List<BaseState> mySubStates = new List<BaseState>();
        protected StateMgr myMgr;
        private readonly BaseState myParent;
        private readonly string myName;
        private int myType = eSimple;

        public BaseState(string name, BaseState parent, StateMgr mgr)
        {
            myName = name;
            myParent = parent;
            myMgr = mgr;
        }

        public string Name { get { return myName; } }
        public BaseState Parent { get { return myParent; } }
        internal List<BaseState> SubStates { get { return mySubStates; } }

        protected void setType(int type)
        {
            myType = type;
        }

        public virtual void onEntry()
        {
        }

        public virtual void onExit()
        {
        }

        public virtual void onMessage(Mesg mesg)
        {
        }
    }
}
