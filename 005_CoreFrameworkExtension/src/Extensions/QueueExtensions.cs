using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

// ReSharper disable once CheckNamespace
namespace Core.Framework.Extension.Extensions
{
	/// <summary>
	/// Provides extension methods for <see cref="Queue{T}"/>.
	/// </summary>
	public static class QueueExtensions
	{
		/// <summary>
		/// Attempts to dequeue an item on the head of this sequence, returning whether or not <paramref name="item"/> was removed or not.
		/// </summary>
		/// <param name="this">Queue to dequeue from.</param>
		/// <param name="item">Item that has been dequeued from top of queue (or null if queue is empty).</param>
		/// <typeparam name="T">Type of queued item.</typeparam>
		/// <returns><c>true</c> if the queue has items and the top item was dequeued; <c>false</c> if the queue is empty.</returns>
		public static bool TryDequeue<T>(this Queue<T> @this, [MaybeNullWhen(false)] out T item)
		{
			// Checking Count first avoids the InvalidOperationException that Dequeue throws on an
			// empty queue.
			if (@this.Count == 0)
			{
				// For reference types item is null on failure; for value types it is the type's
				// default, e.g. 0.
				item = default;
				return false;
			}
			item = @this.Dequeue();
			return true;
		}
	}
}
