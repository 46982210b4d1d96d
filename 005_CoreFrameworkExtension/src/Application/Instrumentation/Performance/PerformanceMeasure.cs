/*
 * Times one named operation. Start begins a stopwatch and records a start offset from
 * TimeFromStartService. Dispose stops the stopwatch, stores the elapsed seconds in Result, records
 * the finish offset, and then unregisters the measure from its measurer. Child measures can be
 * attached, so measures form a tree.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Core.Framework.Extension.Application.Instrumentation.Performance
{
    public class PerformanceMeasure : IPerformanceMeasure
    {
        private readonly IPerformanceMeasurer _measurer;
        private Stopwatch _stopwatch;

        public PerformanceMeasure(string name, IPerformanceMeasurer measurer)
        {
            _measurer = measurer;
            Name = name;
            InnerMeasures = new List<PerformanceMeasure>();
        }

        public bool IsActivation { get; set; }
        public string Name { get; }
        public List<PerformanceMeasure> InnerMeasures { get; }
        public double Result { get; set; }
        public bool IsAsync { get; set; }
        public long StartTime { get; private set; }
        public long FinishTime { get; private set; }

        public void AddInnerMeasure(PerformanceMeasure measure)
        {
            // Locking on the list serializes children added concurrently.
            lock (InnerMeasures)
                InnerMeasures.Add(measure);
        }

        public void Start()
        {
            _stopwatch = new Stopwatch();
            _stopwatch.Start();

            // This value is in milliseconds, unlike Result. It is 0 when TimeFromStartService has
            // not been started.
            StartTime = TimeFromStartService.Instance.GetElapsedMilliseconds();
        }

        public void Dispose()
        {
            // Dispose without a prior Start, or a second Dispose, skips timing but still calls
            // RemoveCurrentMeasure.
            if (_stopwatch != null)
            {
                _stopwatch.Stop();
                // A stopwatch that ran for 1500 ms gives a Result of 1.5.
                Result = _stopwatch.Elapsed.TotalSeconds;
                _stopwatch = null;

                FinishTime = TimeFromStartService.Instance.GetElapsedMilliseconds();
            }
            _measurer.RemoveCurrentMeasure(this);
        }
    }
}
