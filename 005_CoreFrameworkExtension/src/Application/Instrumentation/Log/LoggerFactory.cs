/*
 * Creates loggers through a process-wide creation strategy, which is DummyLoggerCreationStrategy
 * until Initialize replaces it, and passes that strategy a separately set debug tools provider.
 * Each call reads the strategy and provider current at that moment, so loggers requested before
 * Initialize come from the dummy strategy. Instances carry a layer root name and a version counter
 * that prefix per-type logger names.
 */
using Core.Framework.Extension.Application.Configuration;

namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    public class LoggerFactory
    {
        private readonly string _rootName;
        private int _version;
        private static ILoggerCreationStrategy _loggerCreationStrategy = new DummyLoggerCreationStrategy();
        /// <summary>
        /// Null until InitializeDebugToolsProvider is called; it is passed to the strategy
        /// unchanged.
        /// </summary>
        private static IDebugToolsProvider _debugToolsProvider;

        private LoggerFactory(string rootName)
        {
            _rootName = rootName;
        }

        public static void Initialize(ILoggerCreationStrategy loggerCreationStrategy)
        {
            _loggerCreationStrategy = loggerCreationStrategy;
        }

        public static void InitializeDebugToolsProvider(IDebugToolsProvider debugToolsProvider)
        {
            _debugToolsProvider = debugToolsProvider;
        }

        public ILogger GetLogger<T>()
        {
            // Root "Ui" at version 2 with type Foo gives "Ui#2: Foo". Incrementing the version
            // changes names only for loggers requested afterwards.
            return GetClassLogger($"{_rootName}#{_version}: {typeof(T).Name}");
        }

        public ILogger GetNullLogger()
        {
            // Bypasses the strategy entirely, so the result is never affected by Initialize.
            return new DummyLogger(string.Empty);
        }

        public ILogger GetRootLogger()
        {
            return _loggerCreationStrategy.GetDefaultLoggerWithName(_rootName, _debugToolsProvider);
        }

        public static LoggerFactory GetLoggerFactory(string layerName)
        {
            return new LoggerFactory(layerName);
        }

        public static ILogger GetClassLogger(string name)
        {
            return _loggerCreationStrategy.GetDefaultLoggerWithName(name, _debugToolsProvider);
        }

        public static ILogger GetNamedClassLogger(string name)
        {
            return _loggerCreationStrategy.GetNamedLogger(name, _debugToolsProvider);
        }

        public void IncrementVersion()
        {
            // The checked addition throws OverflowException instead of wrapping past int.MaxValue.
            _version = checked (_version + 1);
        }

        public static void Flush()
        {
            _loggerCreationStrategy.Flush();
        }
    }
}
