using System;
using System.Collections.Generic;
using System.IO;

namespace smartstate
{
    /// <summary>
    /// Runs a hierarchical state machine to completion on the caller's thread, one lock per machine.
    /// A message fired from inside a handler on the same thread is queued and handled after the
    /// current one, before the outer fire returns; other threads wait on the lock.
    /// </summary>
    public class StateMgr
    {
        protected List<BaseState> myConcStateList = new List<BaseState>();
        private readonly string myName;
        private readonly object myLock = new object();
        private readonly Queue<Mesg> myQueue = new Queue<Mesg>();
        private readonly Dictionary<string, BaseState> myStates = new Dictionary<string, BaseState>();
        private TextWriter myDebugLog;
        private BaseState myActive;
        private bool myBusy;

        public StateMgr(string name)
        {
            myName = name;
        }

        public void setDebugLog(TextWriter writer)
        {
            myDebugLog = writer;
        }

        public void debugLog(string text)
        {
            if (myDebugLog != null)
            {
                myDebugLog.WriteLine(myName + ": " + text);
            }
        }

        /// <summary>
        /// Enters the top state of each region and its initial substates.
        /// </summary>
        public void start()
        {
            lock (myLock)
            {
                myBusy = true;
                try
                {
                    foreach (BaseState top in myConcStateList)
                    {
                        Register(top);
                        top.onEntry();
                        myActive = EnterInitial(top);
                    }
                }
                finally
                {
                    myBusy = false;
                }
                Drain();
            }
        }

        /// <summary>
        /// Hands a message to the active leaf state and returns when it and every message fired
        /// meanwhile have been handled.
        /// </summary>
        public void fire(int message, int wParam, int lParam)
        {
            lock (myLock)
            {
                myQueue.Enqueue(new Mesg(message, wParam, lParam));
                if (!myBusy)
                {
                    Drain();
                }
            }
        }

        private void Drain()
        {
            myBusy = true;
            try
            {
                while (myQueue.Count > 0)
                {
                    Mesg mesg = myQueue.Dequeue();
                    try
                    {
                        if (myActive != null)
                        {
                            myActive.onMessage(mesg);
                        }
                    }
                    catch (Exception ex)
                    {
                        debugLog("message " + mesg.message + " failed: " + ex);
                    }
                }
            }
            finally
            {
                myBusy = false;
            }
        }

        /// <summary>
        /// Exits from the active leaf up to, not including, the common ancestor of the two states,
        /// and returns that ancestor (null when the top state itself is left).
        /// </summary>
        public BaseState executeExit(string fromName, string toName)
        {
            BaseState ancestor = CommonAncestor(Find(fromName), Find(toName));
            BaseState state = myActive;
            while (state != null && state != ancestor)
            {
                state.onExit();
                state = state.Parent;
            }
            myActive = ancestor;
            return ancestor;
        }

        /// <summary>
        /// Enters the states below the ancestor down to the target, then the target's initial
        /// substates.
        /// </summary>
        public void executeEntry(BaseState ancestor, string toName)
        {
            var path = new Stack<BaseState>();
            for (BaseState state = Find(toName); state != null && state != ancestor; state = state.Parent)
            {
                path.Push(state);
            }
            BaseState target = ancestor;
            while (path.Count > 0)
            {
                target = path.Pop();
                target.onEntry();
            }
            myActive = EnterInitial(target);
        }

        private BaseState EnterInitial(BaseState state)
        {
            while (state != null && state.SubStates.Count > 0)
            {
                state = state.SubStates[0];
                state.onEntry();
            }
            return state;
        }

        private static BaseState CommonAncestor(BaseState from, BaseState to)
        {
            for (BaseState a = from.Parent; a != null; a = a.Parent)
            {
                for (BaseState b = to; b != null; b = b.Parent)
                {
                    if (a == b)
                    {
                        return a;
                    }
                }
            }
            return null;
        }

        private BaseState Find(string name)
        {
            return myStates[name];
        }

        private void Register(BaseState state)
        {
            myStates[state.Name] = state;
            foreach (BaseState sub in state.SubStates)
            {
                Register(sub);
            }
        }
    }
}
