/*
 * Adapts a TextWriter so that lines written to it go to a log4net logger at Info level, prefixed
 * with the writer's name. For example, with the name "FSM", WriteLine("Connected") logs "FSM:
 * Connected".
 */
using Connection_SS.FSMMessages;
using log4net;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Fenrinor.ConnectionFramework.StateMachine
{
    public class Log4NetTextWriter : TextWriter
    {
        private bool Disposed = false;
        ILog Logger;
        private string name;

        public Log4NetTextWriter(ILog logger, string name)
        {
            Logger = logger;
            this.name = name;
        }

        ~Log4NetTextWriter()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!Disposed)
            {
                Disposed = true;
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Disposes explicitly, then suppresses finalization so the finalizer's Dispose(false) does
        /// not also run.
        /// </summary>
        public override void Close()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override Encoding Encoding => Encoding.Unicode;

        /// <summary>
        /// Synchronized locks the instance for each call, so concurrent callers log one line at a
        /// time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void WriteLine(string text)
        {
            Logger.Info($"{name}: {text}");
        }
    }
}
