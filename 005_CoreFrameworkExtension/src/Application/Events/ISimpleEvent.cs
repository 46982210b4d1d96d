/*
 * Defines the add and remove contract shared by events, simple events that raise with no payload
 * or with one value, and the three kinds of queued change to a listener collection.
 */
namespace Core.Framework.Extension.Application.Events
{
    public interface IEvent<in TListener>
    {
        /// <summary>
        /// The uniqueness check defaults to on, matching EventListenersCollection.Add.
        /// </summary>
        void AddListener(TListener listener, bool verifyListenerIsUnique = true);

        void RemoveListener(TListener listener);
    }

    /// <summary>
    /// An event whose Raise calls every listener without a payload.
    /// </summary>
    public interface ISimpleEvent : IEvent<Simple.ISimpleEventListener>
    {
        void Raise();
    }

    public interface ISimpleEvent<T> : IEvent<Simple.ISimpleEventListener<T>>
    {
        void Raise(T value);
    }

    public enum EventListenerCollectionActionKind
    {
        Clear,
        Add,
        Remove,
    }
}
