/*
 * Provides task helpers built on TaskCompletionSource and continuations: tasks made from values or
 * failures, a combined wait that collects failures, a timer-based delay, and Then, which runs an
 * action only after success and passes faults and cancellation through.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace miriNex.Setup.Extensions
{
	public static class TaskExtensions
	{
		private static readonly TaskFactory ContinuationTaskFactory = new TaskFactory(TaskScheduler.Default);

		/// <summary>
		/// An already completed Task&lt;bool&gt; with result false, exposed as a plain Task.
		/// </summary>
		public static readonly Task CompletedTask = FromResult(false);

		public static Task WhenAll(params Task[] tasks)
		{
			// Once every task has finished, the continuation runs on the default scheduler and
			// throws one AggregateException holding all the inner exceptions. Canceled tasks carry
			// no exception, so they count as success.
			return ContinuationTaskFactory.ContinueWhenAll(tasks, ThrowAnyFailure);
		}

		public static Task<T> FromResult<T>(this T value)
		{
			var source = new TaskCompletionSource<T>();
			source.SetResult(value);
			return source.Task;
		}

		public static Task<T> FromException<T>(this Exception exception)
		{
			var source = new TaskCompletionSource<T>();
			source.SetException(exception);
			return source.Task;
		}

		public static Task<T> FromFailure<T>(this Task failedTask)
		{
			var source = new TaskCompletionSource<T>();
			var aggregateException = failedTask.Exception;
			// When the given task has no exception, including when it was canceled or even
			// succeeded, the result is canceled.
			if (aggregateException != null)
				source.SetException(aggregateException.InnerExceptions);
			else
				source.SetCanceled();
			return source.Task;
		}

		private static void ThrowAnyFailure(Task[] completedTasks)
		{
			var exceptions = completedTasks.Where(completedTask => completedTask.Exception != null).SelectMany(completedTask => completedTask.Exception.InnerExceptions).ToArray();
			if (exceptions.Length != 0)
			{
				throw new AggregateException(exceptions);
			}
		}

		public static Task DelayTask(int milliseconds)
		{
			var timerTaskCompletionSource = new TaskCompletionSource<bool>();
			var timer = new System.Timers.Timer
			{
				Interval = milliseconds,
				AutoReset = false
			};
			timer.Elapsed += delegate
			{
				timerTaskCompletionSource.TrySetResult(true);
			};
			timer.Start();
			// The returned task completes after the timer has fired and been disposed.
			return timerTaskCompletionSource.Task.ContinueWith(_ =>
			{
				timer.Dispose();
			});
		}

		
		public static Task Then(this Task task, Action<Task> next)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			if (next == null)
			{
				throw new ArgumentNullException(nameof(next));
			}

			var tcs = new TaskCompletionSource<AsyncVoid>();
			task.ContinueWith(previousTask =>
			{
				// A fault passes on the previous task's AggregateException. Next is invoked only
				// after success, and an exception it throws faults the result.
				if (previousTask.IsFaulted)
				{
					tcs.TrySetException(previousTask.Exception.NotNull());
				}
				else if (previousTask.IsCanceled)
				{
					tcs.TrySetCanceled();
				}
				else
				{
					try
					{
						next(previousTask);
						tcs.TrySetResult(default);
					}
					catch (Exception e)
					{
						tcs.TrySetException(e);
					}
				}
			});

			return tcs.Task;
		}
	}
}
