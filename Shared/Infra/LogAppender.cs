/*
 * A log4net appender that renders each logging event with the appender's layout and passes the
 * resulting text to whatever handlers subscribe to OnLoggingOccurred.
 */
using log4net.Appender;
using log4net.Core;
using System.Windows.Forms;

namespace Shared.Infra
{
	public delegate void LoggingOccurredEventHandler(string message);

    public class UTLogAppender : AppenderSkeleton
    {
        public event LoggingOccurredEventHandler OnLoggingOccurred;

        protected override void Append(LoggingEvent loggingEvent)
        {
            // With no subscribers the event is dropped before any rendering work is done.
            if (OnLoggingOccurred != null)
            {
                string message = RenderLoggingEvent(loggingEvent);

                OnLoggingOccurred(message);
            }
        }

    }
}
