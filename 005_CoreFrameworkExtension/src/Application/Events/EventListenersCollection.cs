/*
 * Keeps a set of listeners that can be enumerated while other code adds, removes or clears
 * listeners. PostponeModifications and ResumeModifications nest through a counter. While the
 * counter is above zero, Add, Remove and Clear are queued as postponed actions and the set is left
 * unchanged. The outermost Resume replays the queued actions in order. A duplicate add is logged
 * as an error along with detailed diagnostics, but the add still goes ahead. An add counter
 * decides when the hash set's excess capacity is trimmed after many removals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Application.Events
{
    public class EventListenersCollection<TListener> where TListener : class
    {
        /// <summary>
        /// Trimming is considered only after more than this many adds have been counted since the
        /// last trim.
        /// </summary>
        private const int TrimmingThreshold = 1000;

        private static readonly ILogger Logger = LoggerFactory.GetClassLogger("EventListenersCollection");

        private readonly HashSet<TListener> _listeners = new HashSet<TListener>();
        private readonly List<EventListenerCollectionPostponedAction<TListener>> _postponedActions = new List<EventListenerCollectionPostponedAction<TListener>>();

        /// <summary>
        /// Counts adds since the last trim, including duplicates that did not grow the set.
        /// TrimInternalCollection resets it to Count.
        /// </summary>
        private int _addedListenersCounter;
        /// <summary>
        /// Nesting depth of PostponeModifications. Each call must be balanced by a
        /// ResumeModifications call.
        /// </summary>
        private int _modificationsPostponedCounter;

        public bool HasItems => _listeners.Count > 0;

        private bool AreModificationsPostponed => _modificationsPostponedCounter > 0;

        /// <summary>
        /// Returns the struct enumerator so that foreach does not allocate. A HashSet enumerator
        /// fails if the set changes while it runs, so changes made during enumeration must be
        /// wrapped in Postpone/Resume.
        /// </summary>
        public HashSet<TListener>.Enumerator GetEnumerator()
        {
            return _listeners.GetEnumerator();
        }

        public int Count => _listeners.Count;

        public void Add(TListener listener, bool verifyListenerIsUnique = true)
        {
            if (AreModificationsPostponed)
            {
                var listenerAddedPostponedAction = new EventListenerCollectionPostponedAction<TListener>(EventListenerCollectionActionKind.Add, listener, verifyListenerIsUnique);
                _postponedActions.Add(listenerAddedPostponedAction);
            }
            else
            {
                // A duplicate is reported only when no queued Remove of the same listener exists.
                // During replay the queue still holds the whole batch, so re-adding a listener
                // that a later queued action removes is not reported.
                if (verifyListenerIsUnique && _listeners.Contains(listener) && !_postponedActions.Any(action => Equals(action.Listener, listener) && action.Kind == EventListenerCollectionActionKind.Remove))
                {
                    // The error is only logged. The add below still runs, and HashSet.Add leaves
                    // the set unchanged for a duplicate.
                    WriteDetailedLogs(listener);
                    Logger.Error("Listener is already subscribed. Do not forget to unsubscribe listener to avoid memory leaks.");
                }

                // Incremented even for duplicates, so the counter can exceed the number of
                // distinct listeners held.
                _addedListenersCounter++;
                _listeners.Add(listener);
            }
        }

        public void Remove(TListener listener)
        {
            if (AreModificationsPostponed)
            {
                var listenerRemovedPostponedAction = new EventListenerCollectionPostponedAction<TListener>(EventListenerCollectionActionKind.Remove, listener);
                _postponedActions.Add(listenerRemovedPostponedAction);
            }
            else
            {
                _listeners.Remove(listener);

                // Trims once more than 1000 adds have been counted and fewer than half of them
                // remain. For example, 1200 adds with 500 left gives 700 > 500, so the set is
                // trimmed. With 700 left, 500 > 700 is false, so it is not.
                if (_addedListenersCounter > TrimmingThreshold && (_addedListenersCounter - _listeners.Count) > _listeners.Count)
                {
                    TrimInternalCollection();
                }
            }
        }

        public void Clear()
        {
            if (AreModificationsPostponed)
            {
                // A Clear action has no listener, so default (null) is stored.
                var clearPostponedAction = new EventListenerCollectionPostponedAction<TListener>(EventListenerCollectionActionKind.Clear, default);
                _postponedActions.Add(clearPostponedAction);
            }
            else
            {
                _listeners.Clear();
                // After clearing, trimming also resets the add counter to zero.
                TrimInternalCollection();
            }
        }

        public void PostponeModifications()
        {
            _modificationsPostponedCounter++;
        }

        public void ResumeModifications()
        {
            // Extra Resume calls are ignored with a warning, which keeps the counter from going
            // negative.
            if (_modificationsPostponedCounter == 0)
            {
                Logger.Warn($"{nameof(ResumeModifications)} was called more times than {nameof(PostponeModifications)}");
                return;
            }

            _modificationsPostponedCounter--;

            // Only the outermost Resume replays the queue.
            if (AreModificationsPostponed)
            {
                return;
            }

            if (_postponedActions.Count == 0)
            {
                return;
            }

            // Actions replay in queue order. The counter is already zero here, so each Apply
            // changes the set directly instead of being queued again.
            foreach (var action in _postponedActions)
            {
                action.Apply(this);
            }

            // The queue is cleared only after every action has run, so the duplicate check in Add
            // still sees the batch during replay.
            _postponedActions.Clear();
        }

        private void TrimInternalCollection()
        {
            _listeners.TrimExcess();
            _addedListenersCounter = _listeners.Count;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "HeapView.ObjectAllocation.Evident")]
        private void WriteDetailedLogs(TListener listener)
        {
            // Copies the set and the queue into arrays, then logs the stack trace, the incoming
            // listener's type, each current listener's type and each queued action's listener type
            // and kind.
            var listeners = _listeners.ToArray();
            var postponedActions = _postponedActions.ToArray();
            var builder = new StringBuilder();

            // ReSharper disable HeapView.ObjectAllocation.Evident
            // ReSharper disable HeapView.BoxingAllocation
            Logger.Info($"[XT-12465] Stacktrace:\n{Environment.StackTrace}");
            Logger.Info($"[XT-12465] Listener to add: {listener.GetType()}");

            for (int i = 0; i < listeners.Length; i++)
            {
                builder.AppendLine($"listeners[{i}] = {listeners[i].GetType()}");
            }

            Logger.Info($"[XT-12465] Listeners collection:\n{builder}");
            builder.Clear();

            for (int i = 0; i < postponedActions.Length; i++)
            {
                // Clear actions carry no listener, hence the null-conditional.
                builder.AppendLine($"postponedActions[{i}].Listener = {postponedActions[i].Listener?.GetType()}");
                builder.AppendLine($"postponedActions[{i}].Kind = {postponedActions[i].Kind}");
            }

            Logger.Info($"[XT-12465] Postponed actions collection:\n{builder}");
            // ReSharper restore HeapView.BoxingAllocation            
            // ReSharper restore HeapView.ObjectAllocation.Evident
        }
    }
}
