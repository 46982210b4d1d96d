/*
 * Reports the progress of one setup action as text lines on a writer, for runs without a UI. It
 * writes a start line with the title and total when built, a step line for each non-empty step,
 * and an end line on Dispose. Steps are clamped to the total under a lock, and CompleteIfNeeded
 * sends whatever remains.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace miriNex.Setup.Progress
{
	public class SilentActionProgress : IActionProgress, IDisposable
	{
		private readonly object _syncObject = new object();
		private readonly CancellationToken _cancellationToken;
		private readonly int _totalTicks;
		private readonly StepTitleFormatter _stepTitleFormatter;

		private readonly TextWriter _outWriter;
		private int _currentTicks;

		public SilentActionProgress(string actionTitle, int totalTicks, StepTitleFormatter stepTitleFormatter, TextWriter outWriter, CancellationToken cancellationToken)
		{
			_totalTicks = totalTicks;
			_stepTitleFormatter = stepTitleFormatter;
			_outWriter = outWriter;
			_cancellationToken = cancellationToken;
			SendMessage(SilentSetupConstants.ActionStart, actionTitle, _totalTicks);
		}

		public void StepWithIncrement(int incrementTicks)
		{
			_cancellationToken.ThrowIfCancellationRequested();
			lock (_syncObject)
			{
				int remainingTicks = checked(_totalTicks - _currentTicks);
				// Clamp to the remaining ticks so the total reported never exceeds _totalTicks; a
				// total of 0 means no known total and nothing is clamped.
				int stepTicks = ((incrementTicks <= remainingTicks || _totalTicks == 0) ? incrementTicks : remainingTicks);
				if (stepTicks != 0)
				{
					Interlocked.Add(ref _currentTicks, stepTicks);
					// A missing formatter or a null title becomes an empty string, so every step
					// line keeps its title field.
					string stepTitle = _stepTitleFormatter?.Invoke(_currentTicks, _totalTicks) ?? string.Empty;
					SendMessage(SilentSetupConstants.ActionStep, stepTitle, stepTicks);
				}
			}
		}

		public void CompleteIfNeeded()
		{
			if (_currentTicks < _totalTicks)
			{
				StepWithIncrement(checked(_totalTicks - _currentTicks));
			}
		}

		private void SendMessage(string action, params object[] args)
		{
			// Each argument is preceded by the separator. A start message is the action,
			// separator, title, separator, total, and Dispose passes no arguments, so it writes
			// the action alone.
			StringBuilder stringBuilder = new StringBuilder(action);
			foreach (object arg in args)
			{
				stringBuilder.Append(SilentSetupConstants.ActionMessageSeparator);
				stringBuilder.Append(arg);
			}
			_outWriter.WriteLine(stringBuilder.ToString());
		}

		public void Dispose()
		{
			// A cancelled token throws here before the end line is written.
			_cancellationToken.ThrowIfCancellationRequested();
			SendMessage(SilentSetupConstants.ActionEnd);
		}
	}
}
