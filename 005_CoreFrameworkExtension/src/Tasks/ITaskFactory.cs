/*
 * Wraps task creation and continuation so that callers always pass an explicit scheduler, token or
 * options. StartNew runs work on a given scheduler, and StartInThreadPool takes only work and a
 * token. The ContinueWith and ContinueWhenAll forms chain work after one or several tasks, and
 * HandleExceptions attaches a handler to a task on a chosen scheduler.
 */
using Core.Framework.Extension.Cancellation;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Framework.Extension.Tasks
{
    public interface ITaskFactory
    {
        Task StartNew(Action action, TaskScheduler scheduler);

        Task StartNew(Action action, TaskScheduler scheduler, IPublicCancellationToken cancellationToken);

        Task StartInThreadPool(Action action, IPublicCancellationToken cancellationToken);

        /// <summary>
        /// Two token types are in play. The generic StartNew overloads and every ContinueWith and
        /// ContinueWhenAll form take the standard CancellationToken, while the non-generic StartNew
        /// with a token and both StartInThreadPool overloads take IPublicCancellationToken.
        /// </summary>
        Task<T> StartNew<T>(Func<T> func, CancellationToken cancellationToken, TaskScheduler scheduler);

        Task<T> StartInThreadPool<T>(Func<T> func, IPublicCancellationToken cancellationToken);

        Task<T> StartNew<T>(Func<T> action, CancellationToken cancellationToken, TaskCreationOptions creationOptions, TaskScheduler scheduler);

        Task ContinueWith(Task task, Action<Task> continuationAction, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler);

        Task ContinueWith<T>(Task<T> task, Action<Task<T>> continuationAction, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler);

        Task<TResult> ContinueWith<T, TResult>(Task<T> task, Func<Task<T>, TResult> continuationFunction, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler);

        Task<TResult> ContinueWith<TResult>(Task task, Func<Task, TResult> continuationFunction, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler);

        Task<T> ContinueWhenAll<T>(Task[] tasks, Func<Task[], T> continuationFunction, CancellationToken cancellationToken, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler);

        /// <summary>
        /// HandleExceptions takes neither a token nor continuation options, so its signature does
        /// not restrict the handler to faulted tasks. Such a check is left to the implementation or
        /// to the handler inspecting the Task it receives.
        /// </summary>
        Task HandleExceptions(Task task, Action<Task> continuationAction, TaskScheduler taskScheduler);

        Task HandleExceptions<T>(Task<T> task, Action<Task<T>> continuationAction, TaskScheduler taskScheduler);
    }
}
