/*
 * Runs work on thread-pool threads. The generic ExecuteAsync computes a result in the pool, then
 * posts continueWith to the main-thread dispatcher, wrapping the outcome as Success or Failure so
 * the caller sees it on the main thread. The action-only overload has no continuation, so it logs
 * failures instead of reporting them.
 */
using System;
using System.Threading;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Threading;
using ThreadState = System.Threading.ThreadState;

namespace Core.Framework.Extension.Implementation.Threading
{
    [Export(typeof(IInvokeActionService), typeof(InvokeActionInSeparateThreadService))]
    public class InvokeActionInSeparateThreadService : IInvokeActionService
    {
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(InvokeActionInSeparateThreadService));
        private readonly IMainThreadDispatcher _mainThreadDispatcher;

        public InvokeActionInSeparateThreadService(IMainThreadDispatcher mainThreadDispatcher)
        {
            _mainThreadDispatcher = mainThreadDispatcher;
        }

        public void ExecuteAsync<T>(Func<T> threadPoolFunc, Action<TaskResultArgs<T>> continueWith)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // The result is captured in the closure and handed to continueWith later, on
                    // the main thread; if threadPoolFunc throws, the catch posts a Failure
                    // instead.
                    var operationResult = threadPoolFunc();
                    _mainThreadDispatcher.ExecuteAsync(
                        () => continueWith(new TaskResultArgs<T>.Success(operationResult)),
                        DispatcherPriority.Middle, PublicCancellationToken.None);
                }
                catch (Exception exception)
                {
                    // The catch also covers a throw from the first dispatch call, so that case is
                    // reported as a Failure too.
                    _mainThreadDispatcher.ExecuteAsync(
                        () => continueWith(new TaskResultArgs<T>.Failure(exception)),
                        DispatcherPriority.Middle, PublicCancellationToken.None);
                }
            });
        }

       
        public void ExecuteAsync(Action action)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    // Exceptions are logged and swallowed so they do not escape the pool thread.
                    Logger.Error(exception, "Exception in InvokeActionInSeparateThreadService", null);
                }
            });
        }
    }
}
