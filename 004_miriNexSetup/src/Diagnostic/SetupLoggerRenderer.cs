/*
 * Builds one pipe-separated log line from a logging event. Render writes time, level, thread,
 * logger name and message in a fixed order. When an exception is present, it appends a marker and
 * hands the exception to FormatException, which walks the InnerException chain.
 */
using System;
using System.Text;

namespace miriNex.Setup.Diagnostic
{
    public class SetupLoggerRenderer : ISetupLoggerRenderer
    {
        /// <summary>
        /// Caps how many inner exceptions FormatException follows, so a very deep chain stays
        /// bounded.
        /// </summary>
        private const int MaxInnerExceptionLevel = 10;
        private const char Separator = '|';

        public string Render(SetupLoggerLevel level, DateTime utcTime, int threadId, string threadName, string loggerName, string message, Exception exception)
        {
            var line = new StringBuilder();
            line.Append(utcTime.ToString("yyyy.MM.dd HH.mm.ss.fff"));
            line.Append(Separator);
            line.Append(level.ToString("G"));
            line.Append(Separator);
            line.Append("TID:");
            // The thread id is written as eight lowercase hex digits, so 255 becomes 000000ff.
            line.Append(threadId.ToString("x8"));

            // With a thread name the field reads TID:000000ff:Name; without one the colon is left
            // out as well.
            if (threadName is object)
            {
                line.Append(':');
                line.Append(threadName);
            }

            line.Append(Separator);
            line.Append(loggerName);
            line.Append(Separator);
            line.Append(message);

            if (exception is object)
            {
                // The literal \n characters plus AppendLine put the marker on its own line,
                // followed by a blank line.
                line.AppendLine("\n--- EXCEPTION ---\n");
                line.Append(FormatException(exception));
            }

            return line.ToString();
        }

        private static string FormatException(Exception primaryException)
        {
            var exceptionDetail = new StringBuilder(128);
            AppendToString(exceptionDetail, primaryException);

            var currentException = primaryException.InnerException;
            // The level variable counts inner exceptions already appended. The loop stops at null
            // or after ten, so at most eleven exception texts appear, counting the primary one.
            for (var level = 0; currentException is object && level < MaxInnerExceptionLevel; currentException = currentException.InnerException, level++)
                AppendInnerException(exceptionDetail, currentException);

            return exceptionDetail.ToString();
        }

        /// <summary>
        /// StringBuilder.Append(object) writes the exception's ToString output, which carries its
        /// type, message and stack trace.
        /// </summary>
        private static void AppendToString(StringBuilder sb, Exception? ex) => sb.Append(ex);

        private static void AppendInnerException(StringBuilder sb, Exception? currentException)
        {
            sb.Append(Environment.NewLine);
            AppendToString(sb, currentException);
        }
    }
}
