/*
 * Turns one log event's level, UTC time, thread identity, logger name, text and exception into a
 * single string.
 */
using System;

namespace miriNex.Setup.Diagnostic
{
    public interface ISetupLoggerRenderer
    {
        string Render(SetupLoggerLevel level, DateTime utcTime, int threadId, string threadName, string loggerName, string message, Exception exception);
    }
}
