/*
 * Tests three timer-driven helpers built on a MainThreadTimerFactory: a deferred event that merges
 * repeated raises, a delay detector that reports a blocked dispatcher, and an exponential retry
 * scheduler. Each test waits on the dispatcher through a TaskCompletionSource or a semaphore, and
 * then checks that nothing extra arrives during a further wait of ten intervals.
 */
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Implementation.Threading;
using Core.Framework.Extension.Implementation.Threading.Timers;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Tests;

public class F21DeferredEventDelayRetryTests
{
    private static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(5);

    private static MainThreadTimerFactory MainTimers(MainThreadDispatcher dispatcher) =>
        new(dispatcher, new SystemTimersFactory(), new TimerSessionFactory());

    [Fact]
    public async Task RepeatedRaisesOfADeferredEventComeOutAsOneRaised()
    {
        using var dispatcher = new MainThreadDispatcher();
        using var deferredEvent = (DeferredEvent)new DeferredEventsFactory(MainTimers(dispatcher)).Create(Interval);
        var raised = 0;
        var first = new TaskCompletionSource();
        deferredEvent.Raised += () => { raised++; first.TrySetResult(); };

        // All three raises happen within a single dispatcher action, and the test expects them to
        // come out as one Raised.
        await dispatcher.ExecuteAsync(() =>
        {
            deferredEvent.RaiseIfNeeded();
            deferredEvent.RaiseIfNeeded();
            deferredEvent.RaiseIfNeeded();
        }, DispatcherPriority.Middle, PublicCancellationToken.None).WithinTimeout();
        await first.Task.WithinTimeout();
        // Ten more intervals give any extra Raised time to appear.
        await Task.Delay(Interval * 10);

        Assert.Equal(1, raised);
    }

    [Fact]
    public async Task DelayDetectorReportsABlockedDispatcherOnceAfterEachDetect()
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var detector = new DelayDetector(MainTimers(dispatcher)) { Interval = Interval };
        var delays = new SemaphoreSlim(0);
        var otherThreads = 0;
        detector.Delay += () =>
        {
            if (Environment.CurrentManagedThreadId != dispatcherThread) otherThreads++;
            delays.Release();
        };
        using var gate = new ManualResetEventSlim();

        // The High action blocks the dispatcher thread for the ten intervals waited below; this is
        // the stall the detector should report once the gate opens.
        dispatcher.Execute(() => gate.Wait(), DispatcherPriority.High);
        detector.Detect();
        await Task.Delay(Interval * 10);
        gate.Set();
        Assert.True(await delays.WaitAsync(F18DispatcherWaits.Timeout));
        await Task.Delay(Interval * 10);
        // No second Delay was released during another ten intervals.
        Assert.Equal(0, delays.CurrentCount);

        // A new Detect arms the detector again and yields one more Delay.
        detector.Detect();
        Assert.True(await delays.WaitAsync(F18DispatcherWaits.Timeout));
        Assert.Equal(0, otherThreads);
    }

    [Fact]
    public async Task ExponentialRetrySchedulerDoublesItsDelayAndSaysWhenRetriesRunOut()
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        using var scheduler = new ExponentialRetryScheduler(3, TimeSpan.FromMilliseconds(2), MainTimers(dispatcher));
        var elapsed = new TaskCompletionSource<int>();
        scheduler.DelayElapsed += () => elapsed.TrySetResult(Environment.CurrentManagedThreadId);

        // Each delay doubles the 2 ms base: retry 0 is 2 ms, retry 1 is 4 ms and retry 2 is 8 ms.
        Assert.Equal(
            [TimeSpan.FromMilliseconds(2), TimeSpan.FromMilliseconds(4), TimeSpan.FromMilliseconds(8)],
            Enumerable.Range(0, 3).Select(scheduler.GetDelay));
        // With three retries, indexes 0 to 2 are allowed while 3 and 4 report the limit, so
        // scheduling retry 3 throws.
        Assert.Equal([false, false, false, true, true], Enumerable.Range(0, 5).Select(scheduler.IsMaxRetryReached));
        Assert.Throws<InvalidOperationException>(() => scheduler.Schedule(3));

        // A retry within range fires DelayElapsed on the dispatcher thread.
        scheduler.Schedule(1);
        Assert.Equal(dispatcherThread, await elapsed.Task.WithinTimeout());
    }
}
