/*
 * Keeps a lazily created collection of TListener listeners and runs a caller-supplied action on
 * each one. Every public method first checks the calling thread through a thread assertion picked
 * at construction; when that assertion is null the check is skipped. The collection is created on
 * the first add and set back to null when a removal leaves it empty. While listeners are being
 * notified, modifications are postponed, and they are resumed in a finally block even if an action
 * throws.
 */
using System;
using System.Diagnostics;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Application.Events;

/// <summary>
/// The debugger steps over these members instead of into them.
/// </summary>
[DebuggerStepThrough]
[DebuggerNonUserCode]
public class Event<TListener> : IEvent<TListener>
    where TListener : class
{
    /// <summary>
    /// Null when the ThreadKind has no mapping, and every use goes through ?., so a null value
    /// turns off thread checking for this event.
    /// </summary>
    private readonly IThreadAssert? _threadAssert;

    /// <summary>
    /// Null until the first AddListener and again after RemoveListener empties it; ClearListeners
    /// empties the collection but keeps it.
    /// </summary>
    private EventListenersCollection<TListener>? _listenersCollection;

    public Event()
        : this(ThreadKind.Main)
    {
    }

    public Event(ThreadKind threadKind)
    {
        _threadAssert = ConvertToThreadAssert(threadKind);
    }

    public Event(IThreadAssert threadAssert)
    {
        _threadAssert = threadAssert;
    }

    private static IThreadAssert? ConvertToThreadAssert(ThreadKind threadKind)
    {
        // Main, UI and Arena map to shared instances, NotImportant gets a new DummyThreadAssert
        // for each event, and any other value yields null.
        IThreadAssert? threadAssert = threadKind switch
        {
            ThreadKind.Main => MainThreadAssert.Instance,
            ThreadKind.UI => UIThreadAssert.Instance,
            ThreadKind.NotImportant => new DummyThreadAssert(),
            ThreadKind.Arena => ArenaThreadAssert.Instance,

            _ => null
        };

        return threadAssert;
    }

    public void AddListener(TListener listener, bool verifyListenerIsUnique = true)
    {
        _threadAssert?.AssertThread();

        _listenersCollection ??= new();
        _listenersCollection.Add(listener, verifyListenerIsUnique);
    }

    public void RemoveListener(TListener listener)
    {
        _threadAssert?.AssertThread();

        if (_listenersCollection == null)
        {
            return;
        }

        _listenersCollection.Remove(listener);

        // Going back to null keeps an unused event unallocated and lets ForEachListener take its
        // early return.
        if (!_listenersCollection.HasItems)
        {
            _listenersCollection = null;
        }
    }

    public void ClearListeners()
    {
        _threadAssert?.AssertThread();

        _listenersCollection?.Clear();
    }

    public void ForEachListener(Action<TListener> action)
    {
        _threadAssert?.AssertThread();

        // The property pattern rejects both a null collection and an empty one.
        if (_listenersCollection is not { HasItems: true })
        {
            return;
        }

        try
        {
            _listenersCollection.PostponeModifications();

            foreach (var listener in _listenersCollection)
            {
                action(listener);
            }
        }
        finally
        {
            // Runs in finally so postponed changes still resume when an action throws.
            _listenersCollection.ResumeModifications();
        }
    }

    public void ForEachListener<TArg>(Action<TArg, TListener> action, TArg arg)
    {
        _threadAssert?.AssertThread();

        if (_listenersCollection is not { HasItems: true })
        {
            return;
        }

        try
        {
            _listenersCollection.PostponeModifications();

            foreach (var listener in _listenersCollection)
            {
                // Passing arg through lets callers supply a lambda that captures nothing.
                action(arg, listener);
            }
        }
        finally
        {
            _listenersCollection.ResumeModifications();
        }
    }
}
