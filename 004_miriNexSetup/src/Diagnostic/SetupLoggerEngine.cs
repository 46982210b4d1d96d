using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Diagnostic
{
	/// <summary>
	/// Queues messages and writes them to every target. The single-slot semaphore ensures that only
	/// one drain loop writes at a time.
	/// </summary>
	public class SetupLoggerEngine : ISetupLoggerEngine
	{
		private readonly ICollection<ISetupLoggerTarget> _targets;
		private readonly ConcurrentQueue<string> _buffer;
		private Task _processingTask;
		private bool _isClosed;

		private readonly SemaphoreSlim _semaphore;
		private const int LongWaitingTimeout = 10_000;
		private const int ShortWaitingTimeout = 30;

		public SetupLoggerEngine(ICollection<ISetupLoggerTarget> targets)
		{
			_targets = targets;
			_buffer = new ConcurrentQueue<string>();
			_semaphore = new SemaphoreSlim(1, 1);
		}

		public SetupLoggerLevel MinLevel { get; set; }

		public Task PushAsync(string message)
		{
			// After Close, messages are dropped, and an already completed task is returned.
			if (_isClosed)
				return Task.CompletedTask;

			_buffer.Enqueue(message);

			// While a drain holds the slot, the new message is picked up by that drain, in its loop
			// or, when it came after the loop's last dequeue, in the round after the release.
			if (_semaphore.CurrentCount == 0)
				return _processingTask.NotNull();

			_processingTask = Task.Factory.StartNew(() => ProcessInternal(ShortWaitingTimeout));
			return _processingTask;
		}

		private void ProcessInternal(int blockingTimeout = ShortWaitingTimeout)
		{
			Exception failure = null;
			// A message queued after the loop's last dequeue but before the release found the slot
			// taken and started no drain, so this drain takes the slot again for it.
			do
			{
				// If the slot cannot be taken in time, this attempt gives up and the messages stay
				// queued for the next drain.
				if (!_semaphore.Wait(blockingTimeout))
					break;

				try
				{
					while (_buffer.TryDequeue(out var message))
						failure = OnPush(message) ?? failure;
				}
				finally
				{
					_semaphore.Release();
				}
			}
			while (!_buffer.IsEmpty);

			// A target failure is queued as a message after the loop, so the error is written by a
			// later drain instead of thrown, and a target that keeps failing cannot keep this
			// drain running.
			if (failure != null)
				_buffer.Enqueue(failure.Message + "\n" + failure.StackTrace);
		}

		/// <summary>
		/// Every target gets the message even when an earlier one throws; the last failure is
		/// returned.
		/// </summary>
		private Exception OnPush(string message)
		{
			Exception failure = null;
			foreach (var target in _targets)
			{
				try
				{
					target.Push(message);
				}
				catch (Exception ex)
				{
					failure = ex;
				}
			}
			return failure;
		}

		/// <summary>
		/// Runs a final drain that waits up to 10 s for the slot, so a drain still writing ends
		/// first, and returns when the final drain has ended.
		/// </summary>
		public void Close()
		{
			if (_isClosed)
				return;
			_isClosed = true;
			Task.Factory.StartNew(() => ProcessInternal(LongWaitingTimeout), TaskCreationOptions.LongRunning).Wait();
		}
	}
}
