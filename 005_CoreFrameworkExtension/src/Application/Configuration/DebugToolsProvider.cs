/*
 * Reads three on/off debug flags once, from user-level environment variables, in the static
 * constructor, and exposes them both as static fields and through IDebugToolsProvider. Messages
 * produced during that read are queued in a static list instead of being logged directly. The
 * first instance built while the logger is enabled writes the queued messages to the logger and
 * then drops the queue. A flag is true only when a matching variable holds exactly "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation;
using Core.Framework.Extension.Application.Instrumentation.Log;
using JetBrains.Annotations;

namespace Core.Framework.Extension.Application.Configuration
{
    [Export(InstanceKind.Single, typeof(IDebugToolsProvider))]
    public class DebugToolsProvider : IDebugToolsProvider
    {
        private enum LogLevel
        {
            Info,
            Warn
        }

        /// <summary>
        /// Null once the queued items have been replayed; the null-conditional adds elsewhere then
        /// silently do nothing.
        /// </summary>
        [CanBeNull]
        private static List<LogItem> _deferredLogItems = new();

        private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(DebugToolsProvider));

        private const string ShowTestToolsKey = "mirinex-test-tools";
        private const string WriteLogsKey = "mirinex-logs";
        private const string WriteAlgoLogsKey = "mirinex-algo-logs";

        /// <summary>
        /// Assigned only in the static constructor. If reading throws partway, flags assigned
        /// before the exception keep their values and the rest stay false.
        /// </summary>
        public static readonly bool ShowTestTools;
        public static readonly bool WriteLogs;
        public static readonly bool WriteAlgoLogs;

        static DebugToolsProvider()
        {
            try
            {
                // Materialized once because GetEnvironmentVariable scans the whole sequence again
                // for each of the three keys.
                var environmentVariables =
                    EnvironmentVariablesReader.GetVariables(EnvironmentVariableTarget.User).ToArray();

                ShowTestTools = GetEnvironmentVariable(environmentVariables, ShowTestToolsKey);
                WriteLogs = GetEnvironmentVariable(environmentVariables, WriteLogsKey);
                WriteAlgoLogs = GetEnvironmentVariable(environmentVariables, WriteAlgoLogsKey);
            }
            catch (Exception e)
            {
                _deferredLogItems?.Add(new LogItem(LogLevel.Warn, "Unable to read environment variables", e));
            }
        }

        public DebugToolsProvider()
        {
            // If the logger is disabled, the queue is kept, so a later instance can still replay
            // it.
            if (_deferredLogItems == null || !Logger.IsEnabled) return;

            foreach (var logItem in _deferredLogItems)
                switch (logItem.LogLevel)
                    {
                    case LogLevel.Info:
                        Logger.Info(logItem.Message);
                        break;
                    case LogLevel.Warn:
                        // Only the failed environment read queues a Warn item, and that item
                        // carries the exception.
                        if (logItem.Exception is { } e) Logger.Warn(e, logItem.Message, false);
                        else Logger.Warn(logItem.Message, false);
                        break;
                    default:
                        // Not reachable with the two enum values; it logs an
                        // ArgumentOutOfRangeException with no message.
                        Logger.Warn(new ArgumentOutOfRangeException(nameof(logItem.LogLevel), logItem.LogLevel, null), null,
                            false);
                        break;
                    }
            _deferredLogItems.Clear();
            // Nulling the list stops further queuing and replay, so only one instance ever logs
            // these items.
            _deferredLogItems = null;
        }
            
        bool IDebugToolsProvider.ShowTestTools => ShowTestTools;
        bool IDebugToolsProvider.WriteLogs => WriteLogs;
        bool IDebugToolsProvider.WriteAlgoLogs => WriteAlgoLogs;

        /// <summary>
        /// Names match case-insensitively, and every match is queued as an Info item. One match
        /// equal to "1" is enough: matches "0" and "1" give true, while "true" or " 1" give false.
        /// </summary>
        private static bool GetEnvironmentVariable([NotNull] IEnumerable<IEnvironmentVariable> variables, string name)
        {
            var readValue = false;
            foreach (var variable in variables.Where(variable =>
                variable.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                _deferredLogItems?.Add(new LogItem(LogLevel.Info,
                    $"Environment variable in {variable.Source}: {name} = {variable.Value}", null));

                if (variable.Value == "1")
                    readValue = true;
            }

            return readValue;
        }

        private record LogItem(LogLevel LogLevel, string Message, [CanBeNull] Exception Exception);
    }
}
