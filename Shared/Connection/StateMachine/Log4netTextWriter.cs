using log4net;
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

namespace Shared.Connection.StateMachine
{
    /// <summary>
    /// Subclass to log4net the state machine logs
	/// Only implement a few methods here
    /// </summary>
    public class Log4NetTextWriter : TextWriter
    {
		/// <summary>
		/// Set once by the first Dispose call so that later calls, including the finalizer's, do
		/// not reach the base Dispose again.
		/// </summary>
		private Boolean Disposed;	// to detect redundant calls
        private ILog Logger ;
        string name;

		/// <summary>
		/// Constructor
		/// </summary>
		public Log4NetTextWriter(log4net.ILog logger ,string name)
			: base()
		{
			// A new writer starts undisposed. Only Dispose sets this flag.
			Disposed = false;
            this.Logger = logger;
            this.name = name;
		}

        /// <summary>
        /// Runs only when Close was never called, because Close suppresses finalization.
        /// </summary>
        ~Log4NetTextWriter()
		{
			// Passes false because managed objects such as Logger may already be finalized at this
			// point.
			Dispose(false);
		}

		/// <summary>
		/// Implementing Idisposable
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Close or Dispose calls harmless.
			if (!this.Disposed)
			{
				this.Disposed = true;
				base.Dispose(disposing);
			}
		}

		public override void Close()
		{
			// Dispose of unmanaged resources
			Dispose(true);
            // Dispose has already run, so the finalizer would have nothing left to do.
            System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Standard character encoding for log4net
		/// </summary>
		public override Encoding Encoding
		{
            // This only reports an encoding. Text goes to log4net as strings and is never encoded
            // to bytes here.
            get { return Encoding.Unicode; }
		}

		/// <summary>
		/// Writes a line of text to the log4net logger. Only line oriented methods need to be implemented.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public override void WriteLine(string text)
		{
            // Each line is prefixed with the writer's name, e.g. "Fsm: state changed". Plain Write
            // calls without a line end fall through to the base TextWriter and never reach the
            // log.
            Logger.Info(name+ ": " + text);
		}

    }
}
