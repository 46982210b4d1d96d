/*
 * Tests for dispatcher-bound timers, delayed calls, plain threading and system timers, the
 * stopwatch and the tick providers. The dispatcher timer tests build factories from a
 * MainThreadDispatcher, a SystemTimersFactory and a TimerSessionFactory, and wait for ticks
 * through TaskCompletionSources. After waits of ten intervals they check that stopped or disposed
 * timers stay silent. The tick provider tests feed a settable int tick source to LongTickProvider
 * to check how wrapped values carry on.
 */
using Core.Framework.Extension.Implementation.Threading.Timers;
using Core.Framework.Extension.Implementation.Threading.Timers.PowerConsuming;
using Core.Framework.Extension.Implementation.Time;
using Core.Framework.Extension.Implementation.Time.Tics;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;
using Core.Framework.Extension.Time.Ticks;

namespace Core.Framework.Extension.Tests;

public class F20TimerTests
{
    /// <summary>
    /// Waits of ten intervals, 50 ms, are used below to confirm that no further ticks or calls
    /// arrive.
    /// </summary>
    private static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(5);

    private static MainThreadTimerFactory MainTimers(MainThreadDispatcher dispatcher) =>
        new(dispatcher, new SystemTimersFactory(), new TimerSessionFactory());

    [Theory]
    [InlineData("main", ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)]
    [InlineData("main", ScheduleMode.DoNotWaitForHandlerCompletion)]
    [InlineData("power", ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)]
    [InlineData("power", ScheduleMode.DoNotWaitForHandlerCompletion)]
    [InlineData("ui", ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)]
    [InlineData("ui", ScheduleMode.DoNotWaitForHandlerCompletion)]
    public async Task TicksOnTheDispatcherThreadUntilStoppedOrDisposed(string kind, ScheduleMode mode)
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var ticks = 0;
        var otherThreads = 0;
        var third = new TaskCompletionSource();
        void OnTick()
        {
            if (Environment.CurrentManagedThreadId != dispatcherThread) Interlocked.Increment(ref otherThreads);
            // Interlocked keeps the count right whichever thread ticks, and the third tick
            // releases the wait.
            if (Interlocked.Increment(ref ticks) == 3) third.TrySetResult();
        }

        // The 'ui' factory's parameterless Create returns a timer that is configured and started
        // through its properties below; the other two factories take their settings as arguments.
        IDispatcherTimer timer = kind switch
        {
            "main" => MainTimers(dispatcher).Create(OnTick, Interval, true, TimerPriority.Normal, mode),
            "power" => new PowerConsumingMainThreadTimerFactory(dispatcher, new SystemTimersFactory(), new TimerSessionFactory())
                .Create(OnTick, Interval, true, TimerPriority.Normal, mode),
            _ => new UIThreadTimerFactory(dispatcher, new SystemTimersFactory(), new TimerSessionFactory()).Create(),
        };
        if (timer is UIThreadTimer uiTimer)
        {
            uiTimer.ScheduleMode = mode;
            uiTimer.Interval = Interval;
            uiTimer.Tick += OnTick;
            uiTimer.Start();
        }

        await third.Task.WithinTimeout();
        timer.Stop();
        // Any tick after Stop would change the count during the ten-interval wait.
        var ticksAtStop = ticks;
        await Task.Delay(Interval * 10);
        Assert.Equal(ticksAtStop, ticks);

        var afterRestart = new TaskCompletionSource();
        // Added before the restart, so the first tick after Start completes afterRestart.
        timer.Tick += () => afterRestart.TrySetResult();
        timer.Start();
        await afterRestart.Task.WithinTimeout();
        var disposed = 0;
        timer.Disposed += _ => disposed++;
        timer.Dispose();
        var ticksAtDispose = ticks;
        // Start after Dispose is expected to do nothing: the count holds and IsStarted stays
        // false.
        timer.Start();
        await Task.Delay(Interval * 10);

        Assert.Equal(ticksAtDispose, ticks);
        Assert.False(timer.IsStarted);
        // Disposed fires once, for the single Dispose call.
        Assert.Equal(1, disposed);
        Assert.Equal(0, otherThreads);
    }

    [Fact]
    public void DisposingTheFactoryDisposesTheTimersStillAliveAndIntervalStaysInTheSystemTimersRange()
    {
        using var dispatcher = new MainThreadDispatcher();
        var factory = MainTimers(dispatcher);
        var alive = (DispatcherTimer)factory.Create();
        var disposedEarlier = (DispatcherTimer)factory.Create();
        var disposedEvents = 0;
        disposedEarlier.Disposed += _ => disposedEvents++;
        // This timer is disposed before the factory, so the factory's Dispose must not raise its
        // event again and the count stays at one.
        disposedEarlier.Dispose();

        factory.Dispose();

        Assert.True(alive.IsDisposed);
        Assert.Equal(1, disposedEvents);
        // Intervals that are too large, and negative ones other than the infinite value of -1 ms,
        // throw; Timeout.InfiniteTimeSpan is accepted.
        Assert.Throws<ArgumentOutOfRangeException>(() => alive.Interval = TimeSpan.FromMilliseconds(uint.MaxValue));
        Assert.Throws<ArgumentOutOfRangeException>(() => alive.Interval = TimeSpan.FromMilliseconds(-2));
        alive.Interval = Timeout.InfiniteTimeSpan;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DisposeRecordsItsStackTraceWhenDebugLogsAreWritten(bool writeDebugLogs)
    {
        using var dispatcher = new MainThreadDispatcher();
        var timer = (DispatcherTimer)MainTimers(dispatcher).Create(ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks, writeDebugLogs);

        timer.Dispose();

        // The recorded trace contains this test method's name only when debug logs were requested;
        // with them off the trace is null or lacks the name.
        Assert.Equal(writeDebugLogs, timer.DisposeStackTrace?.Contains(nameof(DisposeRecordsItsStackTraceWhenDebugLogsAreWritten)) == true);
    }

    [Fact]
    public async Task DelayedCallRunsOnceOnTheDispatcherThreadUnlessDisposedFirst()
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var factory = new MainThreadDelayedCallFactory(MainTimers(dispatcher));
        var calls = 0;
        var cancelledCalls = 0;
        var called = new TaskCompletionSource<int>();

        // Disposed straight away, so its action must never run.
        factory.Create(() => cancelledCalls++, Interval).Dispose();
        factory.Create(() => { calls++; called.TrySetResult(Environment.CurrentManagedThreadId); }, Interval);

        Assert.Equal(dispatcherThread, await called.Task.WithinTimeout());
        // Ten more intervals give a repeated call, or a call of the disposed one, time to show up.
        await Task.Delay(Interval * 10);
        Assert.Equal(1, calls);
        Assert.Equal(0, cancelledCalls);
    }

    [Fact]
    public async Task ThreadingTimerAndSystemTimersFire()
    {
        var once = new TaskCompletionSource();
        var periodic = new SemaphoreSlim(0);
        var systemInt = new TaskCompletionSource();
        var systemTimeSpan = new TaskCompletionSource();
        var timerFactory = new TimerFactory();
        var systemTimers = new SystemTimersFactory();

        // With only a due time the timer fires once; the second timer also has a period, so it
        // fires repeatedly and the semaphore counts each fire.
        using var single = timerFactory.CreateThreadingTimer(() => once.TrySetResult(), 1);
        using var repeating = timerFactory.CreateThreadingTimer(() => periodic.Release(), 1, 5);
        // Infinite periods make both system timers fire once; the int and the TimeSpan overloads
        // are checked separately.
        using var systemByInt = systemTimers.Create(() => systemInt.TrySetResult(), 1, Timeout.Infinite);
        using var systemByTimeSpan = systemTimers.Create(() => systemTimeSpan.TrySetResult(), Interval, Timeout.InfiniteTimeSpan);

        await Task.WhenAll(once.Task, systemInt.Task, systemTimeSpan.Task).WithinTimeout();
        for (var tick = 0; tick < 3; tick++)
            Assert.True(await periodic.WaitAsync(F18DispatcherWaits.Timeout));
    }

    [Fact]
    public void StopwatchMeasuresWhileStartedOnly()
    {
        var stopwatch = new StopwatchFactory().Create();
        Assert.False(stopwatch.IsStarted);

        stopwatch.Start();
        // SpinUntil waits until some elapsed time is visible, so the later equality cannot pass
        // trivially at zero.
        Assert.True(SpinWait.SpinUntil(() => stopwatch.Elapsed > TimeSpan.Zero, F18DispatcherWaits.Timeout));
        stopwatch.Stop();
        var stopped = stopwatch.Elapsed;
        // Time passes while the stopwatch is stopped, and Elapsed must not grow.
        Thread.Sleep(5);

        Assert.False(stopwatch.IsStarted);
        Assert.Equal(stopped, stopwatch.Elapsed);
        stopwatch.Restart();
        Assert.True(stopwatch.IsStarted);
    }

    [Fact]
    public void LongTickProviderCountsOnFromTheIntTickCountReadAsUnsigned()
    {
        var system = new LongTickProvider(new IntTickProvider());
        // Two reads from the real tick source must not go backwards.
        Assert.True(system.MillisecondsCount <= system.MillisecondsCount);
        // -5 read as unsigned is 2^32 - 5 = 4294967291.
        Assert.Equal(4294967291L, new LongTickProvider(new SettableIntTicks { MillisecondsCount = -5 }).MillisecondsCount);
    }

    [Theory]
    [InlineData(int.MaxValue, int.MinValue, 1L)]
    [InlineData(int.MaxValue - 5, int.MinValue + 4, 10L)]
    [InlineData(-5, 5, 10L)]
    [InlineData(100, 200, 100L)]
    public void LongTickProviderCarriesTheWrappedIntTickCountOn(int first, int next, long expectedDelta)
    {
        var ticks = new SettableIntTicks { MillisecondsCount = first };
        var longTicks = new LongTickProvider(ticks);
        // The first read sets the base that the second read is measured from.
        var before = longTicks.MillisecondsCount;

        ticks.MillisecondsCount = next;

        Assert.Equal(expectedDelta, longTicks.MillisecondsCount - before);
    }

    /// <summary>
    /// An int tick source whose value the test sets directly to simulate wrapping.
    /// </summary>
    private sealed class SettableIntTicks : IIntTickProvider
    {
        public int MillisecondsCount { get; set; }
    }
}
