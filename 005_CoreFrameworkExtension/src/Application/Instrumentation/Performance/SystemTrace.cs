/*
 * Builds trace section names and returns a disposable token that logs a begin message when created
 * and an end message with elapsed milliseconds when disposed, both at trace level. A section name
 * joins the caller file name without extension, the member name and an optional sub-name. Each
 * Measure overload funnels into MeasurePrivate, which returns a default token without building a
 * name while IsAvailable is false, as it is here. The token is meant for a using block, so the
 * start is logged at construction and the end at disposal.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Application.Instrumentation.Performance;

public static class SystemTrace
{
    /// <summary>
    /// Constant false, so MeasurePrivate returns default before GetFullName runs.
    /// </summary>
    private static bool IsAvailable => false;

    /// <summary>
    /// The getter is invoked before MeasurePrivate, so its cost is paid even when no token is
    /// built.
    /// </summary>
    public static TraceToken Measure(
        Func<string> subNameGetter,
        [CallerFilePath] string callerFilePath = "",
        [CallerMemberName] string callerMemberName = "", SystemTraceLoggingMode loggingMode = SystemTraceLoggingMode.LogStart | SystemTraceLoggingMode.LogEnd)
    {
        return MeasurePrivate(callerFilePath, callerMemberName, loggingMode, subNameGetter.Invoke());
    }

    public static TraceToken Measure(
        string? subName = null,
        [CallerFilePath] string callerFilePath = "",
        [CallerMemberName] string callerMemberName = "",
        SystemTraceLoggingMode loggingMode = SystemTraceLoggingMode.LogStart | SystemTraceLoggingMode.LogEnd)
    {
        return MeasurePrivate(callerFilePath, callerMemberName, loggingMode, subName);
    }

    public static TraceToken MeasureWithoutCallerNameAndPath(string? subName = null, SystemTraceLoggingMode loggingMode = SystemTraceLoggingMode.LogStart | SystemTraceLoggingMode.LogEnd)
    {
        // Empty strings make GetFullName return subName unchanged.
        return MeasurePrivate(string.Empty, string.Empty, loggingMode, subName);
    }

    private static TraceToken MeasurePrivate(string callerFilePath, string callerMemberName, SystemTraceLoggingMode loggingMode, string? subName)
    {
        if (!IsAvailable)
        {
            return default;
        }

        var fullName = GetFullName(callerFilePath, callerMemberName, subName);

        // Reachable only when caller info is empty and subName is null.
        if (fullName == null)
        {
            return default;
        }

        return new TraceToken(fullName, loggingMode);
    }

    [return:NotNullIfNotNull(nameof(subName))]
    private static string? GetFullName(string callerFilePath, string callerMemberName, string? subName)
    {
        // Either part empty means caller info is ignored; otherwise "src/Foo/Bar.cs", "Run" and
        // "load" give "Bar.Run.load", or "Bar.Run" without a sub-name.
        if (callerFilePath == "" || callerMemberName == "")
        {
            return subName;
        }

        var fullName = Path.GetFileNameWithoutExtension(callerFilePath) + "." + callerMemberName;

        if (subName != null)
        {
            fullName = fullName + "." + subName;
        }

        return fullName;
    }

    public readonly struct TraceToken : IDisposable
    {
        /// <summary>
        /// One logger is shared by all tokens.
        /// </summary>
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(TraceToken));

        private readonly SystemTraceLoggingMode _loggingMode;
        private readonly string _sectionName;
        /// <summary>
        /// Keeps its default value unless the begin message was logged.
        /// </summary>
        private readonly DateTime _startTime;

        public TraceToken(string sectionName, SystemTraceLoggingMode loggingMode)
        {
            _startTime = default;
            _sectionName = sectionName;
            _loggingMode = loggingMode;

            if (_loggingMode.HasFlag(SystemTraceLoggingMode.LogStart) &&
                Logger.IsTraceEnabled)
            {
                Logger.Trace($"BeginSection {sectionName}");
                // Set after the begin message, and only when LogStart is present and trace logging
                // is enabled at construction.
                _startTime = DateTime.Now;
            }
        }

        public void Dispose()
        {
            if (!_loggingMode.HasFlag(SystemTraceLoggingMode.LogEnd))
            {
                return;
            }

            if (!Logger.IsTraceEnabled)
            {
                return;
            }

            var terminateTime = DateTime.Now;
            // This duration depends on _startTime from the constructor, which needs LogStart and
            // trace logging enabled at that time.
            var executedMilleseconds = (terminateTime - _startTime).TotalMilliseconds;

            Logger.Trace($"EndSection {_sectionName}, completed in {executedMilleseconds} ms");
        }
    }
}
