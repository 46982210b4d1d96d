/*
 * Process-wide clock that reports milliseconds since Start, used by PerformanceMeasure for its
 * StartTime and FinishTime offsets. GetElapsedMilliseconds returns 0 until Start is called.
 */
using System.Diagnostics;

namespace Core.Framework.Extension.Application.Instrumentation.Performance
{
    public class TimeFromStartService : ITimeFromStartProvider
    {
        public static readonly TimeFromStartService Instance = new TimeFromStartService();
        private readonly Stopwatch _stopwatch;

        private TimeFromStartService()
        {
            _stopwatch = new Stopwatch();
        }

        public void Start()
        {
            // Calling Start while the stopwatch is already running has no effect, and it keeps
            // accumulating.
            _stopwatch.Start();
        }

        public long GetElapsedMilliseconds()
        {
            return _stopwatch.ElapsedMilliseconds;
        }
    }
}
