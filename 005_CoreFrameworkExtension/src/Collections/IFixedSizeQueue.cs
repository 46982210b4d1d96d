/*
 * A queue contract bounded by MaxSize, exposing its count, fullness, a snapshot array of its
 * items, enqueue, dequeue and clear.
 */
namespace Core.Framework.Extension.Collections
{
    public interface IFixedSizeQueue<T>
    {
        int MaxSize { get; }

        int Count { get; }

        bool IsFull { get; }

        bool Any();

        T[] GetItems();

        void Enqueue(T value);

        T Dequeue();

        void Clear();
    }
}
