/*
 * Counts how often DEBUG-build call sites report a message or a method, as long as the flag read
 * from LogConstants is set. The first report starts a one-minute timer, and AddOrUpdate keeps a
 * tally per key in a concurrent dictionary. Each tick clears the tallies, but only while a
 * debugger is attached.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Time;

public static class UIThreadPerformanceLog
{
    private static readonly bool                               IsAggregationEnabled = LogConstants.DebugOutput.IsUIThreadPerformanceLogEnabled;
    private static readonly ConcurrentDictionary<string, int>  AggregatedData       = [];

    private const           int                                Period1Minute        = 60000;
    private const           bool                               IsWriteToLogEnabled  = false;
    private static volatile        bool                        _timerStarted;
    /// <summary>
    /// Kept in a static field so the running timer stays referenced and is not collected.
    /// </summary>
    private static Timer                                       _timer;

    private static void RunTimer()
    {
        if (!IsAggregationEnabled) return;

        if (_timerStarted) return;

        _timerStarted = true;

        _timer = new Timer(OnTimerTick, null, Period1Minute, Period1Minute);
    }

    [SuppressMessage("Critical Code Smell", "S1066:Collapsible \"if\" statements should be merged")]
    private static void OnTimerTick(object state)
    {
        if (IsAggregationEnabled)
        {
            if (Debugger.IsAttached)
            {
                foreach (var p in AggregatedData.ToArray().OrderByDescending(p => p.Value)
                                                .Take(15))
                {
                }

                AggregatedData.Clear();
            }
        }
    }

    /// <summary>
    /// Conditional("DEBUG") removes calls to these methods, and their argument evaluation, from
    /// callers not compiled with DEBUG.
    /// </summary>
    [Conditional("DEBUG")]
    public static void WriteLine(object target)
    {
    }

    [Conditional("DEBUG")]
    public static void WriteLine(string message)
    {
        if (IsAggregationEnabled)
        {
            RunTimer();
            // The first report of a key stores 0 and each later one adds 1, so three reports of
            // one message leave 2; WriteMethodName counts the same way.
            AggregatedData.AddOrUpdate(message, _ => 0, (_, i) => i + 1);
        }
    }

    [Conditional("DEBUG")]
    public static void WriteMethodName(
        [CallerFilePath]
        string callerFilePath = "",
        [CallerMemberName]
        string callerMemberName = ""
    )
    {
        if (!IsAggregationEnabled) return;

        // A caller in Foo.cs in any directory, with member Run, gives the key Foo.Run.
        var key = $"{callerFilePath.GetFileNameWithoutExtension()}.{callerMemberName}";

        if (IsAggregationEnabled)
        {
            RunTimer();
            AggregatedData.AddOrUpdate(key, _ => 0, (_, i) => i + 1);
        }
    }

    private static ReadOnlySpan<char> GetFileNameWithoutExtension(this string filePath)
    {
        // With no separator, LastIndexOf returns -1, so i + 1 is 0 and the whole path is kept.
        var i = filePath.LastIndexOf(Path.DirectorySeparatorChar);

        return Path.GetFileNameWithoutExtension(filePath.AsSpan(i + 1));
    }
}
