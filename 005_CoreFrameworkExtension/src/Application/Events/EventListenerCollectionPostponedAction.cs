/*
 * Records one deferred change to an EventListenersCollection (clear, add or remove a listener) so
 * that it can be replayed later by calling Apply on that collection.
 */
namespace Core.Framework.Extension.Application.Events
{
    public readonly record struct EventListenerCollectionPostponedAction<TListener> : System.IEquatable<EventListenerCollectionPostponedAction<TListener>> where TListener : class
    {
        /// <summary>
        /// Only Add reads this flag. Remove and Clear ignore it.
        /// </summary>
        private readonly bool _verifyListenerIsUnique;

        public EventListenerCollectionPostponedAction(EventListenerCollectionActionKind kind, TListener listener, bool verifyListenerIsUnique = false)
        {
            Kind = kind;
            Listener = listener;
            _verifyListenerIsUnique = verifyListenerIsUnique;
        }

        public EventListenerCollectionActionKind Kind { get; }

        public TListener Listener { get; }

        /// <summary>
        /// Apply calls the collection's public methods. It must therefore run when the collection
        /// is not postponing modifications, or the action is queued again rather than applied.
        /// </summary>
        public void Apply(EventListenersCollection<TListener> collection)
        {
            switch (Kind)
            {
                case EventListenerCollectionActionKind.Clear:
                    collection.Clear();
                    break;
                case EventListenerCollectionActionKind.Add:
                    collection.Add(Listener, _verifyListenerIsUnique);
                    break;
                case EventListenerCollectionActionKind.Remove:
                    collection.Remove(Listener);
                    break;
                default:
                    // Reached only for a value outside the three defined kinds, such as an integer
                    // cast to the enum.
                    throw new System.ArgumentOutOfRangeException(nameof(Kind), Kind, $"Unknown {nameof(Kind)}: {Kind}");
            }
        }
    }
}
