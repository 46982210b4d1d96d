/*
 * Tests for the main-thread dispatcher and its helpers, plus shared waits used by the F18-F22 test
 * files. Each test creates its own dispatcher, queues work on it and awaits through WithinTimeout,
 * so a hang fails after ten seconds instead of stalling the run. Thread ids captured inside queued
 * actions are compared with the id read by ThreadIdAsync to show where the work ran. The
 * AppThreads test changes static state, so it sits in its own collection and resets the thread
 * asserts in a finally block.
 */
using System.Collections.Concurrent;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.Implementation.Tasks;
using Core.Framework.Extension.Tasks;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Tests;

/// <summary>
/// Waits shared by the dispatcher-based tests of F18-F22. Each resumes off the thread that ended the
/// task, so a test never goes on, nor disposes its dispatcher, on the dispatcher's own thread.
/// </summary>
internal static class F18DispatcherWaits
{
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    public static async Task WithinTimeout(this Task task)
    {
        // WaitAsync throws TimeoutException once Timeout passes. ConfigureAwait(false) may resume
        // on the thread that completed the task, often the dispatcher thread. The forced yield in
        // finally therefore moves on to the pool, and it runs on success, timeout or fault alike,
        // before the result or exception reaches the caller.
        try { await task.WaitAsync(Timeout).ConfigureAwait(false); }
        finally { await Task.CompletedTask.ConfigureAwait(ConfigureAwaitOptions.ForceYielding); }
    }

    public static async Task<T> WithinTimeout<T>(this Task<T> task)
    {
        try { return await task.WaitAsync(Timeout).ConfigureAwait(false); }
        finally { await Task.CompletedTask.ConfigureAwait(ConfigureAwaitOptions.ForceYielding); }
    }

    public static async Task<int> ThreadIdAsync(this IThreadDispatcher dispatcher)
    {
        var id = 0;
        // The lambda writes the captured id on the dispatcher thread; reading it after the await
        // is ordered after the write by the task's completion.
        await dispatcher.ExecuteAsync(() => id = Environment.CurrentManagedThreadId, DispatcherPriority.Low, PublicCancellationToken.None).WithinTimeout();
        return id;
    }
}

public class F18MainThreadDispatcherTests
{
    [Fact]
    public async Task RunsQueuedActionsOnItsThreadHighBeforeMiddleBeforeLow()
    {
        using var dispatcher = new MainThreadDispatcher();
        // The gate lets the first High action block the dispatcher thread, so every later action
        // is queued before any of them runs and the run order depends only on priority and queue
        // order.
        using var gate = new ManualResetEventSlim();
        var runs = new ConcurrentQueue<(string Name, int Thread)>();
        void Record(string name) => runs.Enqueue((name, Environment.CurrentManagedThreadId));

        dispatcher.Execute(() => gate.Wait(), DispatcherPriority.High);
        dispatcher.Execute(() => Record("low"), DispatcherPriority.Low);
        dispatcher.Execute(() => Record("middle"), DispatcherPriority.Middle, PublicCancellationToken.None);
        dispatcher.Execute(() => Record("high"), DispatcherPriority.High);
        // 'last' shares Low with 'low' but is queued after it, so the expected order also shows
        // first-in, first-out within a priority; awaiting its task means all four records are
        // present.
        var last = dispatcher.ExecuteAsync(() => Record("last"), DispatcherPriority.Low, PublicCancellationToken.None);
        gate.Set();
        await last.WithinTimeout();

        Assert.Equal(["high", "middle", "low", "last"], runs.Select(r => r.Name));
        // All records come from one thread, and that thread is not the test's own.
        Assert.Single(runs.Select(r => r.Thread).Distinct());
        Assert.NotEqual(Environment.CurrentManagedThreadId, runs.First().Thread);
    }

    [Fact]
    public async Task ExecuteAsyncEndsItsTaskAsTheActionEndsAndSkipsCancelledActions()
    {
        using var dispatcher = new MainThreadDispatcher();
        var ran = false;
        // The token is already cancelled when the action is queued; the test expects the action to
        // be dropped and its task to end canceled.
        var cancelled = PublicCancellationToken.From(new CancellationToken(true), new DummyThreadAssert());

        var skipped = dispatcher.ExecuteAsync(() => ran = true, DispatcherPriority.Middle, cancelled);
        var failed = dispatcher.ExecuteAsync(() => throw new InvalidOperationException("action"), DispatcherPriority.Middle, PublicCancellationToken.None);
        // Yield is queued behind the two Middle actions, so awaiting it means both have been
        // handled.
        await dispatcher.Yield().WithinTimeout();

        Assert.True(skipped.IsCanceled);
        Assert.False(ran);
        Assert.Equal("action", (await Assert.ThrowsAsync<InvalidOperationException>(() => failed)).Message);
        // A cast value outside the declared priorities is rejected when the action is queued.
        Assert.Throws<ArgumentOutOfRangeException>(() => dispatcher.Execute(() => { }, (DispatcherPriority)7));
    }

    [Fact]
    public async Task FireAndForgetActionThatThrowsRaisesUnhandledException()
    {
        using var dispatcher = new MainThreadDispatcher();
        var raised = new TaskCompletionSource<object>();
        // TrySetResult hands the reported exception object to the awaiting test, whatever thread
        // raises the event.
        dispatcher.UnhandledException += (_, args) => raised.TrySetResult(args.ExceptionObject);

        dispatcher.Execute(() => throw new InvalidOperationException("lost"), DispatcherPriority.Low);

        var exception = Assert.IsType<InvalidOperationException>(await raised.Task.WithinTimeout());
        Assert.Equal("lost", exception.Message);
    }

    [Fact]
    public async Task WithThreadEventsRaisesScheduledStartedFinishedAndInactive()
    {
        using var dispatcher = new MainThreadDispatcherWithThreadEvents();
        var events = new ConcurrentQueue<string>();
        var inactive = new TaskCompletionSource();
        // Kept in a variable so the Started handler can check that it receives this same delegate.
        Action action = () => events.Enqueue("action");
        dispatcher.Scheduled += priority => events.Enqueue($"scheduled {priority}");
        dispatcher.Started += (priority, started) => events.Enqueue($"started {priority} {started == action}");
        dispatcher.Finished += priority => events.Enqueue($"finished {priority}");
        dispatcher.Inactive += () => inactive.TrySetResult();

        dispatcher.Execute(action, DispatcherPriority.High);
        // Inactive is awaited instead of the action itself, so Finished has also been recorded
        // before the assertion.
        await inactive.Task.WithinTimeout();

        Assert.Equal(["scheduled High", "started High True", "action", "finished High"], events);
    }

    [Theory]
    [InlineData("SynchronizationContext")]
    [InlineData("MainThreadTaskScheduler")]
    [InlineData("UIThreadTaskScheduler")]
    [InlineData("ThreadDispatcherTaskScheduler")]
    public async Task WorkPostedThroughTheDispatcherRunsOnItsThread(string route)
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();

        Task<int> work;
        if (route == "SynchronizationContext")
        {
            // The dispatcher's synchronization context is set only while the async method starts,
            // so its await captures that context. It is cleared again so later actions on the
            // dispatcher thread do not inherit it.
            Task<int> awaiting = null;
            await dispatcher.ExecuteAsync(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new MainThreadDispatcherSynchronizationContext(dispatcher));
                awaiting = ThreadAfterAwaitAsync();
                SynchronizationContext.SetSynchronizationContext(null);
            }, DispatcherPriority.Middle, PublicCancellationToken.None).WithinTimeout();
            // This task ends once the continuation posted through the context has run.
            work = awaiting;
        }
        else
        {
            TaskScheduler scheduler = route switch
            {
                "MainThreadTaskScheduler" => new MainThreadTaskScheduler(dispatcher),
                "UIThreadTaskScheduler" => new UIThreadTaskScheduler(dispatcher),
                _ => new ThreadDispatcherTaskScheduler(dispatcher),
            };
            // Each scheduler routes StartNew's delegate through the dispatcher, so the returned id
            // shows where it ran.
            work = Task.Factory.StartNew(() => Environment.CurrentManagedThreadId, CancellationToken.None, TaskCreationOptions.None, scheduler);
        }

        Assert.Equal(dispatcherThread, await work.WithinTimeout());
    }

    private static async Task<int> ThreadAfterAwaitAsync()
    {
        // Task.Delay(1) is not yet complete when awaited, so the continuation is really posted
        // through the captured context instead of running inline.
        await Task.Delay(1);
        return Environment.CurrentManagedThreadId;
    }
}

/// <summary>
/// AppThreads and the thread asserts are static, so this class joins a collection that xUnit does
/// not run in parallel with the collection's other tests.
/// </summary>
[Collection("ProcessWide")]
public class F18AppThreadsTests
{
    [Fact]
    public async Task InitOnTheDispatcherThreadBindsTheThreadAssertsAndWaitsRunThere()
    {
        using var dispatcher = new MainThreadDispatcher();
        try
        {
            // Init runs on the dispatcher thread, and that is the thread the asserts get bound to.
            await dispatcher.ExecuteAsync(() => AppThreads.Init(dispatcher), DispatcherPriority.High, PublicCancellationToken.None).WithinTimeout();
            var dispatcherThread = await dispatcher.ThreadIdAsync();

            Assert.Same(dispatcher, AppThreads.Main);
            Assert.Same(dispatcher, AppThreads.UI);
            Assert.Equal(dispatcherThread, UIThreadAssert.Instance.ThreadId());
            Assert.Equal(dispatcherThread, MainThreadAssert.Instance.ThreadId());
            // On the test thread the main-thread assert throws; inside a dispatcher action it
            // passes.
            Assert.Throws<InvalidOperationException>(() => MainThreadAssert.Instance.AssertThread());
            await dispatcher.ExecuteAsync(() => MainThreadAssert.Instance.AssertThread(), DispatcherPriority.High, PublicCancellationToken.None).WithinTimeout();

            // From another thread the waits queue the work; on the dispatcher's own thread they run it inline.
            Assert.Equal(dispatcherThread, dispatcher.WaitResult(() => Environment.CurrentManagedThreadId));
            var nestedThread = 0;
            await dispatcher.ExecuteAsync(
                () => dispatcher.ExecuteAndWait(() => nestedThread = Environment.CurrentManagedThreadId, DispatcherPriority.Low),
                DispatcherPriority.High, PublicCancellationToken.None).WithinTimeout();
            Assert.Equal(dispatcherThread, nestedThread);
        }
        finally
        {
            // Unbinds the static asserts so later tests do not see this disposed dispatcher's
            // thread.
            UIThreadAssert.Initialize(null);
            MainThreadAssert.Initialize(null);
        }
    }
}
