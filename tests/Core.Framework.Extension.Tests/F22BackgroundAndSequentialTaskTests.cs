/*
 * Tests background execution, the sequential task executor, delayed tasks, a separate-thread
 * action service, the thread wrapper and a synchronization event. The background and service tests
 * check that work runs on pool threads while continuations, results and failures come back on the
 * dispatcher thread. The sequential executor tests queue jobs with tokens from a
 * PrivateCancellationTokenFactory. Through ordered string queues they trace that each job starts
 * only after the previous one ends, that cancelled jobs are skipped and that Dispose cancels the
 * running and pending jobs. Private nested classes supply thread subclasses and an inline task
 * scheduler.
 */
using System.Collections.Concurrent;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Implementation.Tasks;
using Core.Framework.Extension.Implementation.Threading;
using Core.Framework.Extension.Tasks;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Asserts;
using TaskFactory = Core.Framework.Extension.Implementation.Tasks.TaskFactory;

namespace Core.Framework.Extension.Tests;

public class F22BackgroundAndSequentialTaskTests
{
    [Fact]
    public async Task BackgroundTaskExecutorRunsWorkOnThePoolAndItsContinuationOnTheDispatcher()
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        // One schedulers provider feeds both the task factory and the executor, so both target the
        // same dispatcher.
        var schedulers = new TaskSchedulersProvider(dispatcher);
        using var executor = new BackgroundTaskExecutor(new TaskFactory(schedulers), schedulers);
        var continued = new TaskCompletionSource<(bool WorkOnPool, int ContinuationThread)>();
        var queued = new TaskCompletionSource<bool>();

        // The work reports whether it ran on a pool thread, and the continuation records its own
        // thread, so one result covers both sides.
        executor.ScheduleTaskWithContinuation(() => Thread.CurrentThread.IsThreadPoolThread,
            onPool => continued.TrySetResult((onPool, Environment.CurrentManagedThreadId)), e => continued.TrySetException(e));
        // QueueUserWorkItemStrategy is checked to run its action on a pool thread.
        new QueueUserWorkItemStrategy().Execute(() => queued.TrySetResult(Thread.CurrentThread.IsThreadPoolThread));

        Assert.Equal((true, dispatcherThread), await continued.Task.WithinTimeout());
        Assert.True(await queued.Task.WithinTimeout());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task BackgroundTaskExecutorHandsAFailureOfTheWorkOrOfTheContinuationToTheHandlerOnTheDispatcher(bool workFails)
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var schedulers = new TaskSchedulersProvider(dispatcher);
        using var executor = new BackgroundTaskExecutor(new TaskFactory(schedulers), schedulers);
        var handled = new TaskCompletionSource<(Exception Exception, int Thread)>();
        // The handler records the exception and the thread it ran on.
        Action<Exception> handler = e => handled.TrySetResult((e, Environment.CurrentManagedThreadId));

        if (workFails)
            executor.ScheduleSingleTask(() => throw new InvalidOperationException("failed"), handler);
        else
            executor.ScheduleTaskWithContinuation(() => 1, _ => throw new InvalidOperationException("failed"), handler);

        var (exception, thread) = await handled.Task.WithinTimeout();
        // The failure may arrive bare or wrapped in an AggregateException; both forms are
        // unwrapped to the same message.
        Assert.Equal("failed", ((exception as AggregateException)?.InnerException ?? exception).Message);
        Assert.Equal(dispatcherThread, thread);
    }

    [Fact]
    public async Task SequentialExecutorRunsJobsOneAfterAnotherAndCancelsPendingOnes()
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var tokens = new PrivateCancellationTokenFactory();
        var executor = new TaskSequentialExecutor(dispatcher, tokens, tokens);
        // RunContinuationsAsynchronously keeps SetResult from running the rest of the first job
        // inline on the test thread.
        var gate = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        var runs = new ConcurrentQueue<string>();
        // Builds a job that records its name and ends at once, ignoring its token.
        Func<IPublicCancellationToken, Task> Record(string name) => _ => { runs.Enqueue(name); return Task.CompletedTask; };
        var callerToken = tokens.Create(new DummyThreadAssert());

        var first = executor.ExecuteAsync(async _ =>
        {
            runs.Enqueue($"first on dispatcher {Environment.CurrentManagedThreadId == dispatcherThread}");
            await gate.Task;
            runs.Enqueue("first done");
        }, PublicCancellationToken.None);
        var second = executor.ExecuteAsync(Record("second"), PublicCancellationToken.None);
        // Queued behind the first and second jobs and cancelled while waiting, so it ends canceled
        // without recording anything.
        var cancelledByCaller = executor.ExecuteAsync(Record("cancelled by caller"), callerToken.PublicToken);
        callerToken.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(async () => await cancelledByCaller.WithinTimeout());
        gate.SetResult();
        await Task.WhenAll(first, second).WithinTimeout();
        // The first job ran on the dispatcher thread, and the second waited until the first had
        // finished.
        Assert.Equal(["first on dispatcher True", "first done", "second"], runs);

        // Dispose cancels the running job through its token, and the pending one with it.
        var started = new TaskCompletionSource<IPublicCancellationToken>();
        var release = new TaskCompletionSource();
        // The job holds its slot until release completes, which happens only after Dispose.
        var running = executor.ExecuteAsync(token => { started.TrySetResult(token); return release.Task; }, PublicCancellationToken.None);
        var pending = executor.ExecuteAsync(Record("pending"), PublicCancellationToken.None);
        // Awaiting the token makes sure the job is running before Dispose.
        var runningToken = await started.Task.WithinTimeout();
        executor.Dispose();

        Assert.True(runningToken.IsCanceled);
        // The running job ends canceled even though release is still pending.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(async () => await running.WithinTimeout());
        await Assert.ThrowsAnyAsync<OperationCanceledException>(async () => await pending.WithinTimeout());
        release.SetResult();
        // There are still three records, so the pending job never ran.
        Assert.Equal(3, runs.Count);
    }

    [Fact]
    public async Task SequentialExecutorStartsAJobOnlyAfterEveryEarlierJobHasEndedPastACancelledOne()
    {
        using var dispatcher = new MainThreadDispatcher();
        var tokens = new PrivateCancellationTokenFactory();
        var executor = new TaskSequentialExecutor(dispatcher, tokens, tokens);
        // Cancelled before use, so the job given this token is skipped.
        var cancelled = tokens.Create(new DummyThreadAssert());
        cancelled.Cancel();
        var running = 0;
        var events = new ConcurrentQueue<string>();
        Func<IPublicCancellationToken, Task> Job(string name, int milliseconds) => async _ =>
        {
            // The running count shows how many jobs overlap; the expected '1 running' at every
            // start means none do.
            events.Enqueue($"{name} starts, {Interlocked.Increment(ref running)} running");
            await Task.Delay(milliseconds);
            Interlocked.Decrement(ref running);
            events.Enqueue($"{name} ends");
        };

        var slow = executor.ExecuteAsync(Job("80 ms", 80), PublicCancellationToken.None);
        var fast = executor.ExecuteAsync(Job("10 ms", 10), PublicCancellationToken.None);
        var skipped = executor.ExecuteAsync(Job("cancelled", 0), cancelled.PublicToken);
        // Queued after the cancelled job, this one still runs, and only after '10 ms' ends.
        var last = executor.ExecuteAsync(Job("0 ms", 0), PublicCancellationToken.None);

        await Assert.ThrowsAnyAsync<OperationCanceledException>(async () => await skipped.WithinTimeout());
        await Task.WhenAll(slow, fast, last).WithinTimeout();
        // Starts follow queue order even though the 80 ms job is the slowest, and each job starts
        // only after the previous one ends.
        Assert.Equal(["80 ms starts, 1 running", "80 ms ends", "10 ms starts, 1 running", "10 ms ends", "0 ms starts, 1 running", "0 ms ends"], events);
    }

    [Fact]
    public async Task SequentialExecutorReturnsTheTaskOfItsOwnJobWhenAnotherIsQueuedMeanwhile()
    {
        using var dispatcher = new MainThreadDispatcherWithThreadEvents();
        var tokens = new PrivateCancellationTokenFactory();
        var executor = new TaskSequentialExecutor(dispatcher, tokens, tokens);
        Task queuedMeanwhile = null;
        // Scheduled is raised on the queuing thread; under the inline scheduler that is the first
        // caller's thread, still inside its ExecuteAsync.
        dispatcher.Scheduled += _ => queuedMeanwhile ??= executor.ExecuteAsync(
            _ => Task.FromException(new InvalidOperationException("second")), PublicCancellationToken.None);

        // StartNew's task yields the first ExecuteAsync's task, which the await unwraps into
        // first.
        var first = await Task.Factory.StartNew(() => executor.ExecuteAsync(_ => Task.CompletedTask, PublicCancellationToken.None),
            CancellationToken.None, TaskCreationOptions.None, new InlineTaskScheduler());

        Assert.NotNull(queuedMeanwhile);
        await first.WithinTimeout();
        // The first job's task succeeds while the job queued meanwhile fails with its own
        // exception, so each caller got the task of its own job.
        await Assert.ThrowsAsync<InvalidOperationException>(async () => await queuedMeanwhile.WithinTimeout());
    }

    [Fact]
    public async Task DelayedTaskCompletesAfterTheDelayOrEndsCancelledOnCancel()
    {
        var factory = new DelayedTaskFactory();
        var token = new PrivateCancellationTokenFactory().Create(new DummyThreadAssert());
        // An hour-long delay that can end within the test's timeout only through cancellation.
        var cancelled = factory.Create(TimeSpan.FromHours(1), token.PublicToken);

        // A 1 ms delay completes normally.
        await factory.Create(TimeSpan.FromMilliseconds(1)).WithinTimeout();
        token.Cancel();

        await Assert.ThrowsAnyAsync<OperationCanceledException>(async () => await cancelled.WithinTimeout());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task InvokeActionServiceReportsSuccessOrFailureOnTheDispatcher(bool fails)
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var service = new InvokeActionInSeparateThreadService(dispatcher);
        var reported = new TaskCompletionSource<(TaskResultArgs<bool> Args, int Thread)>();
        var actionRan = new TaskCompletionSource<bool>();

        // The callback gets the result or the failure on the dispatcher thread; on success the
        // result is whether the action ran on a pool thread.
        service.ExecuteAsync(() => fails ? throw new InvalidOperationException("failed") : Thread.CurrentThread.IsThreadPoolThread,
            args => reported.TrySetResult((args, Environment.CurrentManagedThreadId)));
        // The plain overload swallows a failure of its action.
        service.ExecuteAsync(() =>
        {
            actionRan.TrySetResult(Thread.CurrentThread.IsThreadPoolThread);
            if (fails) throw new InvalidOperationException("swallowed");
        });

        var (args, thread) = await reported.Task.WithinTimeout();
        Assert.Equal(dispatcherThread, thread);
        if (fails)
            Assert.Equal("failed", Assert.IsType<TaskResultArgs<bool>.Failure>(args).Exception.Message);
        else
            Assert.Equal(new TaskResultArgs<bool>.Success(true), args);
        Assert.True(await actionRan.Task.WithinTimeout());
    }

    [Fact]
    public void ThreadWrapperRunsItsDelegateOnItsOwnNamedThreadAndHandsOnItsException()
    {
        (string State, string Thread) seen = default;
        // The delegate records its state argument and the name of the thread it runs on.
        var withState = new StateThread("worker", state => seen = (state, Thread.CurrentThread.Name));
        var failing = new FailingThread("failing");

        withState.Start("state");
        failing.Start();

        Assert.True(withState.Join(F18DispatcherWaits.Timeout));
        // Join returns true when the thread ended within the timeout.
        Assert.True(failing.Join(F18DispatcherWaits.Timeout));
        Assert.Equal(("state", "worker"), seen);
        // The delegate's exception is handed to OnUnhandledException, which stores it.
        Assert.Equal("thread", failing.Unhandled?.Message);
    }

    [Fact]
    public async Task SynchronizationEventReleasesOneWaitPerSet()
    {
        var synchronizationEvent = new SynchronizationEvent();
        // Waits on a pool thread for up to ten seconds.
        var waiter = Task.Run(() => synchronizationEvent.WaitOne(F18DispatcherWaits.Timeout));

        synchronizationEvent.Set();

        Assert.True(await waiter.WithinTimeout());
        // The waiter consumed the single Set, so a zero-time wait finds the event unset.
        Assert.False(synchronizationEvent.WaitOne(TimeSpan.Zero));
        synchronizationEvent.Dispose();
        // A second Dispose is tolerated, and Set afterwards throws.
        synchronizationEvent.Dispose();
        Assert.Throws<ObjectDisposedException>(() => synchronizationEvent.Set());
    }

    private sealed class StateThread(string name, Action<string> run) : ThreadWrapper<string>(name, run)
    {
        /// <summary>
        /// Rethrows any failure instead of storing it; this test's delegate does not throw.
        /// </summary>
        protected override void OnUnhandledException(Exception exception) => throw exception;
    }

    private sealed class FailingThread(string name) : ThreadWrapper(name, () => throw new InvalidOperationException("thread"))
    {
        public Exception Unhandled { get; private set; }

        protected override void OnUnhandledException(Exception exception) => Unhandled = exception;
    }

    /// <summary>
    /// Runs every task synchronously on the thread that queues it, so no task is ever held and
    /// GetScheduledTasks is empty.
    /// </summary>
    private sealed class InlineTaskScheduler : TaskScheduler
    {
        protected override void QueueTask(Task task) => TryExecuteTask(task);

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

        protected override IEnumerable<Task> GetScheduledTasks() => [];
    }
}
