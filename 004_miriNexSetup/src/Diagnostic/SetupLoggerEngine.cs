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
			// After Close, messages are dropped, and the returned task is never started.
			if (_isClosed)
				return new Task(() => { });

			_buffer.Enqueue(message);

			// While a drain holds the slot, the new message is picked up by that drain's loop.
			// There is a short race between the check and the dequeue.
			if (_semaphore.CurrentCount == 0)
				return _processingTask.NotNull();

			_processingTask = Task.Factory.StartNew(() => ProcessInternal(ShortWaitingTimeout));
			return _processingTask;
		}

		private void ProcessInternal(int blockingTimeout = ShortWaitingTimeout)
		{
			// If the slot cannot be taken in time, this attempt gives up and the messages stay
			// queued for the next drain.
			if (!_semaphore.Wait(blockingTimeout))
				return;

			try
			{
				while (_buffer.TryDequeue(out var dequeue))
					OnPush(dequeue);
			}
			catch (Exception ex)
			{
				// A target failure is queued as a message, so the error is written by a later
				// drain instead of thrown.
				_buffer.Enqueue(ex.Message + "\n" + ex.StackTrace);
			}
			finally
			{
				_semaphore.Release();
			}
		}

		private void OnPush(string message)
		{
			foreach (var target in _targets)
				target.Push(message);
		}

		/// <summary>
		/// Starts a final drain that waits up to 10 s for the slot, then spins until the queue is
		/// empty.
		/// </summary>
		public void Close()
		{
			if (_isClosed)
				return;
			_isClosed = true;
			Task.Factory.StartNew(() => ProcessInternal(LongWaitingTimeout), TaskCreationOptions.LongRunning);
			SpinWait.SpinUntil(() => _buffer.IsEmpty);
		}
	}
}
