/*
 * Checks the logging front end. LoggerFactory hands each logger request to the strategy given to
 * Initialize, and RecordingStrategy writes messages into a shared list as "name|message". A second
 * test adds an NLog target and rule at run time, checks that events reach listeners on the
 * dispatcher thread, and checks that they stop after removal. Both tests change process-wide state
 * and restore it in finally; the ProcessWide collection runs them one at a time with the other
 * tests in that collection.
 */
using System.Text.RegularExpressions;
using Core.Framework.Extension.Application.Configuration;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Disposables;
using Core.Framework.Extension.Implementation.Instrumentation;
using Core.Framework.Extension.Instrumentation;
using Core.Framework.Extension.Threading;
using NLog;
using NLog.Config;
using ILogger = Core.Framework.Extension.Application.Instrumentation.Log.ILogger;

namespace Core.Framework.Extension.Tests;

[Collection("ProcessWide")]
public class F03LoggingTests
{
    [Fact]
    public void LoggerFactoryHandsOutTheStrategysLoggersAndMeasuredScopesAreLogged()
    {
        var strategy = new RecordingStrategy();
        LoggerFactory.Initialize(strategy);
        try
        {
            var factory = LoggerFactory.GetLoggerFactory("UI");
            // IncrementVersion makes this factory's logger names carry "#1", as the expected
            // "UI#1: F03LoggingTests|a" shows, while its root logger keeps the plain "UI".
            factory.IncrementVersion();
            factory.GetLogger<F03LoggingTests>().Info("a");
            // Named loggers come from GetNamedLogger, which prefixes their names with "named ".
            LoggerFactory.GetNamedClassLogger("N").Warn("b");
            factory.GetRootLogger().Debug("c");
            LoggerFactory.Flush();
            // The message is formatted with its arguments, so "Load {0}" with 5 gives "Load 5". It
            // is logged with the elapsed milliseconds when the scope ends.
            using (new StopwatchMeasurementsService().Measure(LoggerFactory.GetClassLogger("M"), "Load {0}", 5))
            {
            }

            // The expected line shows that EnabledTimeLog writes through a logger named TimeLog.
            using (new EnabledTimeLog("[View] Load"))
            {
            }

            // The user scope has no test-tools variable here, so TimeLog runs the action unmeasured.
            var ran = false;
            TimeLog.Measure(() => ran = true, this);
            Assert.True(ran);
            Assert.Same(EmptyDisposable.Instance, TimeLog.Start(this, "x"));

            string[] lines;
            // The copy is taken under the same lock that the loggers use when they add lines.
            lock (strategy.Lines)
            {
                lines = strategy.Lines.ToArray();
            }

            Assert.Contains("UI#1: F03LoggingTests|a", lines);
            Assert.Contains("named N|b", lines);
            Assert.Contains("UI|c", lines);
            Assert.Contains(lines, line => Regex.IsMatch(line, @"^M\|Measured action: 'Load 5' - \d+ ms$"));
            Assert.Contains(lines, line => Regex.IsMatch(line, @"^TimeLog\|\[View\] Load: \d+ ms$"));
            // The single Flush call is expected to reach the strategy exactly once.
            Assert.Equal(1, strategy.Flushes);
        }
        finally
        {
            // Restores a dummy strategy so that later tests do not write into this test's list.
            LoggerFactory.Initialize(new DummyLoggerCreationStrategy());
        }
    }

    [Fact]
    public void NlogTargetAndRuleAddedAtRunTimeRaiseTheLogEventOnTheDispatcherThread()
    {
        var previous = LogManager.Configuration;
        // An empty configuration, so only the rule added below routes events.
        LogManager.Configuration = new LoggingConfiguration();
        using var dispatcher = new MainThreadDispatcher();
        try
        {
            // The id is read on the dispatcher thread itself, for comparison with the thread on
            // which each log event arrives.
            var dispatcherThreadId = 0;
            // Waited on, not awaited: the continuation would run on the dispatcher thread, which must not dispose it.
            Assert.True(dispatcher.ExecuteAsync(() => dispatcherThreadId = Environment.CurrentManagedThreadId, DispatcherPriority.High, PublicCancellationToken.None).Wait(10000));
            // showDate: false leaves the date out, giving messages such as "INFO|F03|hello" that
            // can be compared exactly.
            var target = new DispatchToMainThreadLogTarget(dispatcher, showDate: false);
            var received = new List<(string, int)>();
            target.LogEvent += args => received.Add((args.Message, Environment.CurrentManagedThreadId));
            // The rule sends Debug and above from every logger to the target.
            var rule = new LoggingRule("*", NLog.LogLevel.Debug, target);
            var service = new NlogRuntimeConfigurationService();
            service.AddTarget("dispatch", target);
            service.AddRule(rule);
            service.ReconfigureLoggers();

            var logger = LogManager.GetLogger("F03");
            // Only the Info line is expected to arrive, so this Debug line is dropped even though
            // the rule accepts Debug.
            logger.Debug("below the target's level");
            logger.Info("hello");
            // Low items run in order, so this one runs after the log events queued before it.
            Assert.True(dispatcher.ExecuteAsync(() => { }, DispatcherPriority.Low, PublicCancellationToken.None).Wait(10000));
            Assert.Equal(new[] { ("INFO|F03|hello", dispatcherThreadId) }, received);

            service.RemoveRule(rule);
            service.RemoveTarget("dispatch");
            service.ReconfigureLoggers();
            logger.Info("after removal");
            Assert.True(dispatcher.ExecuteAsync(() => { }, DispatcherPriority.Low, PublicCancellationToken.None).Wait(10000));
            // With the rule and target removed, the later line must not reach the listener, so the
            // list still holds only one item.
            Assert.Single(received);
        }
        finally
        {
            // Puts back the configuration saved at the start.
            LogManager.Configuration = previous;
        }
    }

    private sealed class RecordingStrategy : ILoggerCreationStrategy
    {
        public List<string> Lines { get; } = new();

        public int Flushes { get; private set; }

        public ILogger GetDefaultLoggerWithName(string name, IDebugToolsProvider debugToolsProvider) => new RecordingLogger(name, Lines);

        public ILogger GetNamedLogger(string name, IDebugToolsProvider debugToolsProvider) => new RecordingLogger("named " + name, Lines);

        public void Flush() => Flushes++;
    }

    /// <summary>
    /// Records every level the same way, as "name|message"; for the exception overloads only the
    /// message is kept.
    /// </summary>
    private sealed class RecordingLogger(string name, List<string> lines) : ILogger
    {
        public bool IsEnabled => true;

        public bool IsTraceEnabled => true;

        public void Trace(string message) => Add(message);

        public void Debug(string message) => Add(message);

        public void Info(string message) => Add(message);

        public void Info(Exception exception, string message = null) => Add(message);

        public void Warn(string message, bool includeStackTrace = false) => Add(message);

        public void Warn(Exception exception, string message = null, bool includeStackTrace = false) => Add(message);

        public void Error(string messageId) => Add(messageId);

        public void Error(Exception exception, string message = null, object context = null) => Add(message);

        public void ErrorException(string message, Exception exception) => Add(message);

        private void Add(string message)
        {
            lock (lines)
            {
                lines.Add(name + "|" + message);
            }
        }
    }
}
