/*
 * Defines the message record passed to the state machine and a variant tagged with a state name.
 */
using System;

namespace smartstate
{
    #region Message class

    public class Mesg
    {
        public int message;
        public int wParam;
        public int lParam;
        /// <summary>
        /// Both constructors are protected internal, so only this assembly or subclasses create
        /// messages.
        /// </summary>
        protected internal Mesg()
        {
            message = 0;
            wParam  = 0;
            lParam  = 0;
        }

        protected internal Mesg(int m, int w, int l)
        {
            message = m;
            wParam  = w;
            lParam  = l;
        }
    };

    public class PostedMesg
    {
        public Mesg mesg = new Mesg();
        public string stateName;
    };
    #endregion
}  //namespace smartstate
