/*
 * A logger that only remembers its name. Every logging call returns at once and ignores its
 * arguments. Both enabled flags are false, so callers that test them first can skip building
 * messages.
 */
using System;

namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    /// <summary>
    /// Discards everything; reports itself as disabled.
    /// </summary>
    public class DummyLogger : ILogger
    {
        /// <summary>
        /// The name is stored as given, null included.
        /// </summary>
        public DummyLogger(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Name is not part of ILogger, so it can be reached only through the concrete type.
        /// </summary>
        public string Name { get; }

        public bool IsEnabled => false;

        public bool IsTraceEnabled => false;

        public void Trace(string message) { }

        public void Debug(string message) { }

        public void Info(string message) { }

        public void Info(Exception exception, string message = null) { }

        public void Warn(string message, bool includeStackTrace = false) { }

        public void Warn(Exception exception, string message = null, bool includeStackTrace = false) { }

        public void Error(string messageId) { }

        public void Error(Exception exception, string message = null, object context = null) { }

        public void ErrorException(string message, Exception exception) { }
    }
}
