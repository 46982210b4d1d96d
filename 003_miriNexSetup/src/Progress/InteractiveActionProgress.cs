/*
 * Reports the progress of one setup action to the UI by queuing each change on the view-model
 * dispatcher without waiting for it: BeginAction when the object is built, UpdateAction for each
 * step, and EndAction on Dispose. Steps are counted against the total under a lock and clamped so
 * they never pass it, and CompleteIfNeeded adds whatever is left. Each step and Dispose first
 * throw if the token has been cancelled.
 */
using System;
using System.Threading;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.ViewModel;

namespace miriNex.Setup.Progress
{
	public class InteractiveActionProgress : IActionProgress, IDisposable
	{
		private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger("InteractiveActionProgress");
		private readonly object _syncObject = new object();
		private readonly CancellationToken _cancellationToken;
		private readonly ISetupViewModelDispatcher _dispatcher;
		private readonly StepTitleFormatter _stepTitleFormatter;
		private readonly int _totalTicks;

		private int _currentTicks;

		public InteractiveActionProgress(string actionTitle, int totalTicks, StepTitleFormatter stepTitleFormatter, ISetupViewModelDispatcher dispatcher, CancellationToken cancellationToken)
		{
			_totalTicks = totalTicks;
			_stepTitleFormatter = stepTitleFormatter;
			_dispatcher = dispatcher;
			_cancellationToken = cancellationToken;
			_dispatcher.ExecuteAsync(delegate(IProgressViewModel vm)
			{
				vm.BeginAction(actionTitle, _totalTicks);
			});
		}

		public void StepWithIncrement(int incrementTicks)
		{
			Logger.Info($"Started method: {nameof(StepWithIncrement)}, incrementTicks={incrementTicks}");
			_cancellationToken.ThrowIfCancellationRequested();
			lock (_syncObject)
			{
				Logger.Info("Locked _syncObject");
				// Remaining ticks; a step larger than this is cut down so the running total never
				// passes _totalTicks, e.g. total 10, current 8, request 5 becomes 2. A total of 0
				// means no known total, and no step is cut.
				int remainingTicks = checked(_totalTicks - _currentTicks);
				if (_totalTicks > 0 && incrementTicks > remainingTicks)
				{
					incrementTicks = remainingTicks;
				}
				// A step clamped to nothing, as when the total has already been reached, queues no
				// update.
				if (incrementTicks == 0)
				{
					return;
				}
				Interlocked.Add(ref _currentTicks, incrementTicks);
				// The title is built from the running total after this step and held in a local,
				// so the queued delegate shows the state at this step.
				string stepTitle = _stepTitleFormatter?.Invoke(_currentTicks, _totalTicks);
				_dispatcher.ExecuteAsync(delegate(IProgressViewModel vm)
				{
					vm.UpdateAction(stepTitle, incrementTicks);
				});
			}
			Logger.Info("Unlocked _syncObject");
			Logger.Info("Exit from method: StepWithIncrement");
		}

		public void CompleteIfNeeded()
		{
			Logger.Info("Started method: CompleteIfNeeded");
			if (_currentTicks < _totalTicks)
			{
				// For example, a total of 10 after 7 ticks steps by 3, and a total of 0 adds
				// nothing.
				StepWithIncrement(checked(_totalTicks - _currentTicks));
			}
		}

		public void Dispose()
		{
			Logger.Info("Started method: Dispose");
			_cancellationToken.ThrowIfCancellationRequested();
			_dispatcher.ExecuteAsync(delegate(IProgressViewModel vm)
			{
				vm.EndAction();
			});
		}
	}
}
