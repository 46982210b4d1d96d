/*
 * Runs work on the thread-pool scheduler and passes each result to a continuation on the
 * main-thread scheduler. Each new call is chained after the previous call's main-thread step, so
 * jobs run one after another. All calls share one cancellation source until Cancel runs. Cancel
 * runs when a job fails, when a continuation throws, or when the object is disposed. Cleanup then
 * clears the chain and the source, so the next call starts a fresh chain.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Tasks;

namespace Core.Framework.Extension.Implementation.Tasks
{
	[Export(InstanceKind.Instance, typeof(IBackgroundTaskExecutor))]
	public class BackgroundTaskExecutor : IBackgroundTaskExecutor, IDisposable
	{
		private readonly ITaskFactory _taskFactory;
		private readonly ITaskSchedulersProvider _taskSchedulersProvider;
		private CancellationTokenSource _cancellationTokenSource;
		private Task _lastTask;

		public static Action<Exception> RethrowException
		{
			get { return exception => { throw new AggregateException(exception); }; }
		}


		public BackgroundTaskExecutor(ITaskFactory taskFactory, ITaskSchedulersProvider taskSchedulersProvider)
		{
			_taskFactory = taskFactory;
			_taskSchedulersProvider = taskSchedulersProvider;
		}

		public void ScheduleTaskWithContinuation<T>(Func<T> threadPoolFunc, Action<T> mainThreadContinuation, Action<Exception> exceptionHandlingContinuation)
		{
			var cancellationTokenSource = GetOrCreateCancellationToken();
			Task<T> backgroundTask;

			if (_lastTask != null)
			{
				// With OnlyOnRanToCompletion, this job runs only if the previous main-thread step
				// finished normally; otherwise it ends up canceled.
				backgroundTask = _taskFactory.ContinueWith(
					_lastTask,
					task => threadPoolFunc(),
					cancellationTokenSource.Token,
					TaskContinuationOptions.OnlyOnRanToCompletion,
					_taskSchedulersProvider.ThreadPool);
			}
			else
			{
				backgroundTask = _taskFactory.StartNew(threadPoolFunc,
					cancellationTokenSource.Token,
					_taskSchedulersProvider.ThreadPool);
			}

			// Runs on the main thread when the background job faulted or was canceled. It uses
			// CancellationToken.None so it still runs after a cancel. The handler is called only
			// when an exception exists.
			_taskFactory.ContinueWith(backgroundTask,
				task =>
				{
					Cancel();
					var backgroundException = task.Exception;
					if (backgroundException != null)
					{
						exceptionHandlingContinuation(backgroundException);
					}
				},
				CancellationToken.None,
				TaskContinuationOptions.NotOnRanToCompletion,
				_taskSchedulersProvider.MainThread);

			// The token is kept in a local because Cleanup replaces the field, and the check below
			// catches a Cancel that arrives after scheduling.
			var mainThreadTaskToken = cancellationTokenSource.Token;
			var mainThreadTask = _taskFactory.ContinueWith(backgroundTask,
				(task) =>
				{
					if (mainThreadTaskToken.IsCancellationRequested)
					{
						return;
					}

					try
					{
						mainThreadContinuation(task.Result);
					}
					catch (Exception exception)
					{
						// Cancels the rest of the chain before the handler sees the continuation's
						// exception.
						Cancel();
						exceptionHandlingContinuation(exception);
					}
				},
				mainThreadTaskToken,
				TaskContinuationOptions.OnlyOnRanToCompletion,
				_taskSchedulersProvider.MainThread);

			// The next call chains after this step, not after the background job.
			_lastTask = mainThreadTask;
		}

		public void ScheduleSingleTask(Action threadPoolTask, Action<Exception> exceptionHandlingContinuation)
		{
			ScheduleTaskWithContinuation(() =>
			{
				threadPoolTask();
				// The result is ignored; the continuation below is empty.
				return null as object;
			}, objectResult =>
			{
			}, exceptionHandlingContinuation);
		}

		public void Cancel()
		{
			// Nothing has been scheduled since the last Cleanup.
			if (_cancellationTokenSource == null)
			{
				return;
			}

			_cancellationTokenSource.Cancel();

			Cleanup();
		}

		public void Dispose()
		{
			Cancel();
		}

		/// <summary>
		/// Every call reuses one source until Cleanup sets the field back to null.
		/// </summary>
		private CancellationTokenSource GetOrCreateCancellationToken()
		{
			return _cancellationTokenSource ?? (_cancellationTokenSource = new CancellationTokenSource());
		}

		private void Cleanup()
		{
			_lastTask = null;
			_cancellationTokenSource?.Dispose();
			_cancellationTokenSource = null;
		}
	}
}
