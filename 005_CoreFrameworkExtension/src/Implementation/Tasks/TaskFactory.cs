/*
 * Wraps Task.Factory.StartNew, ContinueWith and ContinueWhenAll behind an injectable interface, so
 * every task and continuation is given an explicit scheduler. The thread-pool helpers take their
 * scheduler from the injected ITaskSchedulersProvider. Public cancellation tokens are unwrapped to
 * SystemThreadingToken before they reach the framework. HandleExceptions reuses ContinueWith with
 * OnlyOnFaulted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Autofac.Extension;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Tasks;

namespace Core.Framework.Extension.Implementation.Tasks
{
    [Export(typeof(ITaskFactory))]
    public class TaskFactory : ITaskFactory
    {
        /// <summary>
        /// Read only by the StartInThreadPool overloads, which use its ThreadPool scheduler.
        /// </summary>
        private readonly ITaskSchedulersProvider _taskSchedulersProvider;

        public TaskFactory(ITaskSchedulersProvider taskSchedulersProvider)
        {
            _taskSchedulersProvider = taskSchedulersProvider;
        }
        
        public Task StartNew(Action action, TaskScheduler scheduler)
        {
            // The explicit None token and options select the framework overload that takes a
            // scheduler, so the action runs there and not on TaskScheduler.Current.
            return Task.Factory.StartNew(action, System.Threading.CancellationToken.None, TaskCreationOptions.None, scheduler);
        }

        public Task StartNew(Action action, TaskScheduler scheduler, IPublicCancellationToken cancellationToken)
        {
            // If the token is already cancelled when the task would start, the task ends Canceled
            // and the action never runs.
            return Task.Factory.StartNew(action, cancellationToken.SystemThreadingToken, TaskCreationOptions.None, scheduler);
        }

        public Task<T> StartInThreadPool<T>(Func<T> func, IPublicCancellationToken cancellationToken)
        {
            // Goes through the generic StartNew overload below, using the provider's ThreadPool
            // scheduler.
            return StartNew(func, cancellationToken.SystemThreadingToken, _taskSchedulersProvider.ThreadPool);
        }
        
        public Task StartInThreadPool(Action action, IPublicCancellationToken cancellationToken)
        {
            return StartNew(action, _taskSchedulersProvider.ThreadPool, cancellationToken);
        }

        public Task<T> StartNew<T>(Func<T> func, System.Threading.CancellationToken cancellationToken, TaskCreationOptions creationOptions, TaskScheduler scheduler)
        {
            return Task.Factory.StartNew(func, cancellationToken, creationOptions, scheduler);
        }

        public Task<T> StartNew<T>(Func<T> func, System.Threading.CancellationToken cancellationToken, TaskScheduler scheduler)
        {
            return Task.Factory.StartNew(func, cancellationToken, TaskCreationOptions.None, scheduler);
        }

        public Task ContinueWith(Task task, Action<Task> continuationAction, System.Threading.CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler)
        {
            // Returns the continuation task, not the source task; the token cancels only the
            // continuation.
            return task.ContinueWith(continuationAction, cancellationToken, continuationOptions, taskScheduler);
        }

        public Task ContinueWith<T>(Task<T> task, Action<Task<T>> continuationAction, System.Threading.CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler)
        {
            return task.ContinueWith(continuationAction, cancellationToken, continuationOptions, taskScheduler);
        }

        public Task<TResult> ContinueWith<T, TResult>(Task<T> task, Func<Task<T>, TResult> continuationFunction, System.Threading.CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler)
        {
            return task.ContinueWith(continuationFunction, cancellationToken, continuationOptions, taskScheduler);
        }

        public Task<TResult> ContinueWith<TResult>(Task task, Func<Task, TResult> continuationFunction, System.Threading.CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler)
        {
            return task.ContinueWith(continuationFunction, cancellationToken, continuationOptions, taskScheduler);
        }

        public Task<T> ContinueWhenAll<T>(Task[] tasks, Func<Task[], T> continuationFunction, System.Threading.CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler)
        {
            // The function runs once every task in the array has completed, whether by success,
            // fault or cancellation, and it receives that array; the framework rejects OnlyOn and
            // NotOn options for multi-task continuations.
            return Task.Factory.ContinueWhenAll(tasks, continuationFunction, cancellationToken, continuationOptions, taskScheduler);
        }

        public Task HandleExceptions(Task task, Action<Task> continuationAction, TaskScheduler taskScheduler)
        {
            // If the source finishes without faulting, the returned task is cancelled instead of
            // running the handler, so awaiting it throws TaskCanceledException.
            return ContinueWith(task, continuationAction, System.Threading.CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, taskScheduler);
        }

        public Task HandleExceptions<T>(Task<T> task, Action<Task<T>> continuationAction, TaskScheduler taskScheduler)
        {
            // The handler receives the typed task, whose Exception property holds the
            // AggregateException.
            return ContinueWith(task, continuationAction, System.Threading.CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, taskScheduler);
        }
    }
}
