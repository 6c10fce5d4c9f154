/*
 * A log4net appender that renders each logging event through its layout and passes the resulting
 * text to the subscribers of OnLoggingOccurred.
 */
using log4net.Appender;
using log4net.Core;

namespace Fenrinor.Infra
{
    public class UTLogAppender : AppenderSkeleton
    {
        public delegate void LoggingOccurredEventHandler(string loggingString); 
        public event LoggingOccurredEventHandler OnLoggingOccurred;
        
        protected override void Append(LoggingEvent loggingEvent)
        {
            // With no subscribers, the event is dropped.
            if (OnLoggingOccurred != null)
            {
                OnLoggingOccurred(RenderLoggingEvent(loggingEvent));
            }
        }
    }
}
