/*
 * Schedules work with separate continuations for its result and its exceptions, supports
 * cancellation and is disposable. The parameter names indicate the work runs on the thread pool
 * and the result continuation runs on the main thread.
 */
using System;

namespace Core.Framework.Extension.Tasks
{
    public interface IBackgroundTaskExecutor : IDisposable
    {
        void ScheduleTaskWithContinuation<T>(Func<T> threadPoolTask, Action<T> mainThreadContinuation, Action<Exception> exceptionHandlingContinuation);

        void ScheduleSingleTask(Action threadPoolTask, Action<Exception> exceptionHandlingContinuation);

        void Cancel();
    }
}
