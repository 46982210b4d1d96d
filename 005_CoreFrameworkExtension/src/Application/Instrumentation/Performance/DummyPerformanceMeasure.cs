/*
 * Performance measure that records nothing: Start, Dispose and AddInnerMeasure are empty, Name is
 * always empty, and StartTime and FinishTime stay 0. The settable properties still keep values.
 * Because Instance is a single shared object, anything set on it is seen by all of its users.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Application.Instrumentation.Performance
{
    public class DummyPerformanceMeasure : IPerformanceMeasure
    {
        public bool IsActivation { get; set; }
        public string Name
        {
            get { return string.Empty; }
        }
        public List<PerformanceMeasure> InnerMeasures { get; } = new List<PerformanceMeasure>();
        public double Result { get; set; }
        public bool IsAsync { get; set; }
        public long StartTime { get; }
        public long FinishTime { get; }
        public void AddInnerMeasure(PerformanceMeasure measure)
        {
        }
        public void Start()
        {
        }
        public void Dispose()
        {
        }
        public static readonly DummyPerformanceMeasure Instance = new DummyPerformanceMeasure();
    }
}
