/*
 * Checks nested PerformanceMeasure timing against the TimeFromStartService clock. It also checks
 * that each disposal reports the measure to the measurer installed in StartupPerformanceService,
 * which the test swaps for a recording one and restores in finally.
 */
using Core.Framework.Extension.Application.Instrumentation.Performance;

namespace Core.Framework.Extension.Tests;

[Collection("ProcessWide")]
public class F05PerformanceMeasureTests
{
    [Fact]
    public void NestedMeasuresStartAndFinishOnTheClockFromStart()
    {
        var measurer = new RecordingMeasurer();
        StartupPerformanceService.Initialize(measurer);
        try
        {
            TimeFromStartService.Instance.Start();
            var outer = new PerformanceMeasure("outer", StartupPerformanceService.Instance);
            outer.Start();
            var inner = new PerformanceMeasure("inner", StartupPerformanceService.Instance);
            inner.Start();
            outer.AddInnerMeasure(inner);
            // Spins until the clock moves past the inner start, so the inner result can be
            // strictly positive; it gives up after ten seconds.
            Assert.True(SpinWait.SpinUntil(() => TimeFromStartService.Instance.GetElapsedMilliseconds() > inner.StartTime, 10000));
            inner.Dispose();
            outer.Dispose();
            var result = outer.Result;
            // A second disposal still reports outer to the measurer, as the expected inner, outer,
            // outer shows, but leaves its Result unchanged.
            outer.Dispose();

            Assert.Same(inner, Assert.Single(outer.InnerMeasures));
            Assert.True(inner.FinishTime > inner.StartTime && inner.Result > 0);
            Assert.True(outer.StartTime <= inner.StartTime && outer.FinishTime >= inner.FinishTime);
            Assert.Equal(result, outer.Result);
            Assert.Equal(new[] { inner, outer, outer }, measurer.Removed);
        }
        finally
        {
            StartupPerformanceService.Initialize(new DummyPerformanceMeasurer());
        }
    }

    private sealed class RecordingMeasurer : IPerformanceMeasurer
    {
        public List<PerformanceMeasure> Removed { get; } = new();

        public void RemoveCurrentMeasure(PerformanceMeasure measure) => Removed.Add(measure);
    }
}
