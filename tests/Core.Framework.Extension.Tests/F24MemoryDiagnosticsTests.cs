/*
 * Exercises the memory diagnostics helpers: the monitor's count of live tracking objects, a forced
 * garbage collection, and the leak helper's hand-off to its strategy. The monitor test reads the
 * monitor's private static reference list by reflection and turns on the process-wide measurement
 * switch. That is why the class sits in the ProcessWide collection and why the switch is turned
 * off again in finally.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Framework.Extension.Instrumentation;
using Core.Framework.Extension.MemoryProfiling;
using Core.Framework.Extension.TestInstrumentation;
using Core.Framework.Extension.Utils;

namespace Core.Framework.Extension.Tests;

[Collection("ProcessWide")]
public class F24MemoryDiagnosticsTests
{
    [Fact]
    public void MonitorCountsLiveTrackingObjectsAndForgetsCollectedOnes()
    {
        // References is a private static list of weak references; reading it by reflection lets
        // the test count the entries that tracking objects add and remove.
        var references = (List<WeakReference>)typeof(MemoryMonitorService)
            .GetField("References", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
        var collector = new GarbageCollectService();
        MemoryMonitorService.Initialize(new FixedMemoryStatus());
        // Created before measurement is switched on, so it is not counted: the summary below
        // expects a count of 1, which is only live.
        var untracked = new MemoryTrackingObject();
        MemoryMeasurementConfigurationProvider.Instance.IsEnabled = true;
        try
        {
            // Collecting first clears leftovers from earlier work, so listedBefore is a stable
            // baseline.
            collector.Collect(aggressive: true);
            var listedBefore = references.Count;
            var live = new MemoryTrackingObject();
            // CreateDropped leaves no strong reference in this frame, so the next collection can
            // reclaim the object.
            var dropped = CreateDropped(() => new MemoryTrackingObject());

            collector.Collect(aggressive: true);
            // The mark is taken after the collection, so the dropped object is gone and the marked
            // snapshot holds one type with count 1.
            MemoryMonitorService.MarkMemory();

            var summary = Assert.Single(MemoryMonitorService.GetMarkedSnapshot().TypeSummaries);
            Assert.Equal((typeof(MemoryTrackingObject), 1), (summary.Type, summary.Count));
            Assert.False(dropped.IsAlive);
            // The finalizer of each collected object takes it off the list.
            Assert.Equal(listedBefore + 1, references.Count);
            // 42 is what FixedMemoryStatus reports as total device memory, so the snapshot reads
            // from the status service given to Initialize.
            Assert.Equal(42, MemoryMonitorService.GetCurrentSnapshot().TotalPhoneMemoryInMegabytes);
            // KeepAlive keeps both objects reachable up to here, so neither collection above can
            // reclaim them early.
            GC.KeepAlive(live);
            GC.KeepAlive(untracked);
        }
        finally
        {
            MemoryMeasurementConfigurationProvider.Instance.IsEnabled = false;
        }
    }

    [Fact]
    public void GarbageCollectServiceCollectsAnUnreachableObject()
    {
        var dropped = CreateDropped(() => new object());

        new GarbageCollectService().Collect();

        Assert.False(dropped.IsAlive);
    }

    [Fact]
    public void MemoryLeakHelperHandsObjectsToItsStrategy()
    {
        var strategy = new RecordingLeakStrategy();
        MemoryLeakHelper.Initialize(strategy);

        MemoryLeakHelper.CreateLeak("kept");
        MemoryLeakHelper.Dispose("released");

        Assert.Equal(["leak kept", "dispose released"], strategy.Calls);
    }

    /// <summary>
    /// NoInlining keeps the only strong reference inside this separate frame; once it returns only
    /// the weak reference remains, so a collection can free the object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference CreateDropped(Func<object> create) => new(create());

    private sealed class RecordingLeakStrategy : IMemoryLeakStrategy
    {
        public List<string> Calls { get; } = [];

        public void CreateLeak(object o) => Calls.Add($"leak {o}");

        public void Dispose(object o) => Calls.Add($"dispose {o}");
    }

    /// <summary>
    /// Returns fixed values so the snapshot's device memory total is a known 42.
    /// </summary>
    private sealed class FixedMemoryStatus : IMemoryStatusService
    {
        public long GetPrivateBytesInMegabytes() => 0;
        public long GetWorkingSetInMegabytes() => 0;
        public long GetManagedUsedMemoryInMegabytes() => 0;
        public long GetTotalDeviceMemoryInMegabytes() => 42;
        public long GetMainThreadQueueLength() => 0;
        public int[] RamSpeeds => [];
        public int[] RamTypes => [];
    }
}
