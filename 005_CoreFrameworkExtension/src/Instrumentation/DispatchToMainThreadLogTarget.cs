/*
 * Forwards NLog events to subscribers on the main thread. Write drops events below LogLevel, which
 * defaults to Info, and queues a Low-priority main-thread action that cannot be cancelled. That
 * action renders the fixed layout and raises LogEvent, so rendering and delivery happen later than
 * the write.
 */
using System;
using Core.Framework.Extension.Threading;
using NLog;
using NLog.Layouts;
using NLog.Targets;

namespace Core.Framework.Extension.Instrumentation
{
    public class DispatchToMainThreadLogTarget : TargetWithLayout
    {
        private readonly IMainThreadDispatcher _mainThreadDispatcher;
        private readonly Layout _layout;

        public DispatchToMainThreadLogTarget(IMainThreadDispatcher mainThreadDispatcher, bool showDate)
        {
            _mainThreadDispatcher = mainThreadDispatcher;
            LogLevel = LogLevel.Info;
            // When showDate is true, a long date is added before the level, logger and message
            // fields.
            _layout = showDate
                ? "${longdate}|${level:uppercase=true}|${logger}|${message}"
                : "${level:uppercase=true}|${logger}|${message}";
        }

        public LogLevel LogLevel { get; set; }

        public override Layout Layout => _layout;

        public event Action<LogEventArgs> LogEvent;

        protected override void Write(LogEventInfo logEvent)
        {
            // Filters inside the target on top of any NLog rule levels, so both must allow an
            // event.
            if (logEvent.Level < LogLevel)
            {
                return;
            }

            _mainThreadDispatcher.ExecuteAsync(
                () => { RaiseLogEvent(logEvent); }, DispatcherPriority.Low,
                Cancellation.PublicCancellationToken.None);
        }

        private void RaiseLogEvent(LogEventInfo logEvent)
        {
            // Rendering happens on the main thread when the action runs, not when NLog calls
            // Write.
            var renderedMessage = Layout.Render(logEvent);
            LogEvent?.Invoke(new LogEventArgs(logEvent, renderedMessage));
        }
    }
}
