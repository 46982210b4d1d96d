/*
 * Pairs an NLog event with the text already rendered for it, for LogEvent subscribers.
 */
using NLog;

namespace Core.Framework.Extension.Instrumentation
{
    public class LogEventArgs
    {
        public LogEventArgs(LogEventInfo info, string message)
        {
            Message = message;
            Info = info;
        }

        public LogEventInfo Info { get; }
        public string Message { get; }
    }
}
