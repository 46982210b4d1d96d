/*
 * ILogger is the logging surface that EnabledTimeLog writes to at Info level.
 * ILoggerCreationStrategy builds loggers, either as the default or by name, passes each one an
 * IDebugToolsProvider, and flushes them.
 */
using System;
using Core.Framework.Extension.Application.Configuration;

namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    public interface ILogger
    {
        bool IsEnabled { get; }

        bool IsTraceEnabled { get; }

        void Trace(string message);

        void Debug(string message);

        void Info(string message);

        void Info(Exception exception, string message = null);

        void Warn(string message, bool includeStackTrace = false);

        void Warn(Exception exception, string message = null, bool includeStackTrace = false);

        /// <summary>
        /// This overload takes a message id, not a free message text like the other levels.
        /// </summary>
        void Error(string messageId);

        void Error(Exception exception, string message = null, object context = null);

        void ErrorException(string message, Exception exception);
    }

    public interface ILoggerCreationStrategy
    {
        ILogger GetDefaultLoggerWithName(string name, IDebugToolsProvider debugToolsProvider);

        ILogger GetNamedLogger(string name, IDebugToolsProvider debugToolsProvider);

        /// <summary>
        /// Flushing belongs to the strategy, not to any single logger it creates.
        /// </summary>
        void Flush();
    }
}
