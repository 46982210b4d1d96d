using System;
using System.Collections.Generic;

namespace Core.Framework.Extension.Application.Instrumentation.Performance
{
    /// <summary>
    /// One timed operation; nested operations are kept as its inner measures.
    /// </summary>
    public interface IPerformanceMeasure : IDisposable
    {
        bool IsActivation { get; set; }
        string Name { get; }
        List<PerformanceMeasure> InnerMeasures { get; }
        double Result { get; set; }
        bool IsAsync { get; set; }
        long StartTime { get; }
        long FinishTime { get; }
        void AddInnerMeasure(PerformanceMeasure measure);
        void Start();
    }

    public interface IPerformanceMeasurer
    {
        /// <summary>
        /// Called by a measure when it is disposed.
        /// </summary>
        void RemoveCurrentMeasure(PerformanceMeasure measure);
    }

    /// <summary>
    /// Measuring is off: nothing is kept.
    /// </summary>
    public class DummyPerformanceMeasurer : IPerformanceMeasurer
    {
        public void RemoveCurrentMeasure(PerformanceMeasure measure)
        {
        }
    }

    public interface ITimeFromStartProvider
    {
        void Start();

        long GetElapsedMilliseconds();
    }
}
