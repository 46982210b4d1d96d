/*
 * Snapshot of a collection-change notification. It holds the sender, the action and the start
 * indices, copied either from event args or from another snapshot with the indices optionally
 * replaced.
 */
using System.Collections.Specialized;

namespace Core.Framework.Extension.Collections
{
    public class NotifyCollectionItemChangedInfo
    {
        public object Sender { get; }

        public NotifyCollectionChangedAction Action { get; }

        public int NewStartingIndex { get; }

        public int OldStartingIndex { get; }
        
        public NotifyCollectionItemChangedInfo(object sender, NotifyCollectionChangedEventArgs args)
        {
            Sender = sender;
            Action = args.Action;
            NewStartingIndex = args.NewStartingIndex;
            OldStartingIndex = args.OldStartingIndex;
        }

        /// <summary>
        /// Copy constructor for rewriting indices: a null argument keeps the source index. For
        /// example, passing only newStartIndex 5 keeps OldStartingIndex and sets NewStartingIndex
        /// to 5.
        /// </summary>
        public NotifyCollectionItemChangedInfo(NotifyCollectionItemChangedInfo initializationObject, int? newStartIndex = null, int? oldStartIndex = null)
        {
            Sender = initializationObject.Sender;
            Action = initializationObject.Action;

            NewStartingIndex = newStartIndex ?? initializationObject.NewStartingIndex;
            OldStartingIndex = oldStartIndex ?? initializationObject.OldStartingIndex;
        }
    }
}
