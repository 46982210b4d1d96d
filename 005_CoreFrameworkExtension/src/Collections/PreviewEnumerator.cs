/*
 * Enumerator wrapper that can peek ahead. TryGetForward pulls the next inner item into a queue
 * without changing Current, and MoveNext replays queued items before reading the inner enumerator
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.Collections
{
    public class PreviewEnumerator<T> : IPreviewEnumerator<T>, IDisposable
    {
        private readonly IEnumerator<T> _innerIterator;

        private readonly Queue<QueueItem> _queue = new();

        /// <summary>
        /// Stores both the inner MoveNext result and the value, so a peek past the end also replays
        /// as false.
        /// </summary>
        private record QueueItem(bool CanMoveNext, T Value);

        public PreviewEnumerator(IEnumerator<T> innerIterator)
        {
            _innerIterator = innerIterator;
        }

        public T Current { get; [param: AllowNull] private set; } = default!;

        object? System.Collections.IEnumerator.Current => Current;

        public bool MoveNext()
        {
            if (_queue.Count > 0)
            {
                QueueItem item = _queue.Dequeue();

                Current = item.Value;

                return item.CanMoveNext;
            }

            bool canMoveNext = _innerIterator.MoveNext();

            Current = canMoveNext ? _innerIterator.Current : default;

            return canMoveNext;
        }

        public void Reset()
        {
            _queue.Clear();
            _innerIterator.Reset();
            Current = default;
        }

        /// <summary>
        /// Each call looks one step further. For example, two calls made while on item 1 queue
        /// items 2 and 3, and the next two MoveNext calls return them in order.
        /// </summary>
        public bool TryGetForward(out T value)
        {
            bool result = _innerIterator.MoveNext();

            value = result ? _innerIterator.Current : default;

            _queue.Enqueue(new QueueItem(result, value));

            return result;
        }

        public void Dispose()
        {
            _queue.Clear();
        }
    }
}
