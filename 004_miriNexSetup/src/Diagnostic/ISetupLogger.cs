/*
 * Declares the logging calls the setup code uses. There are five severities, and each accepts
 * either plain text or an exception with optional text. Only warnings take a stack-trace flag.
 */
using System;
using System.Threading.Tasks;

namespace miriNex.Setup.Diagnostic
{
    public interface ISetupLogger
    {
        void Debug(string message);

        void Debug(Exception exception, string? message = null);

        void Trace(string message);

        void Trace(Exception exception, string? message = null);

        void Info(string message);

        void Info(Exception exception, string? message = null);

        void Warn(string message, bool includeStackTrace = false);

        void Warn(Exception exception, string? message = null, bool includeStackTrace = false);

        /// <summary>
        /// Only the error level calls its text a header, and only it has an awaitable overload,
        /// ErrorAsync, which takes a header alone.
        /// </summary>
        void Error(string header);

        void Error(Exception exception, string? header = null);

        Task ErrorAsync(string header);
    }
}
