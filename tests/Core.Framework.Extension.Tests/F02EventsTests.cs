/*
 * Exercises the event helpers: SimpleEvent and its generic form, the thread check of Event,
 * postponed changes to a listener collection, handler lists that compact after many removals, weak
 * delegate lists that drop collected targets, and a counter of disposable tokens.
 */
using System.Runtime.CompilerServices;
using Core.Framework.Extension.Application.Events;
using Core.Framework.Extension.Application.Events.Simple;
using Core.Framework.Extension.Disposables;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Asserts;
using Core.Framework.Extension.Weak;

namespace Core.Framework.Extension.Tests;

public class F02EventsTests
{
    [Fact]
    public void ListenersAreCalledAndChangesMadeWhileRaisingWaitForTheNextRaise()
    {
        var calls = new List<string>();
        var simpleEvent = new SimpleEvent(ThreadKind.NotImportant);
        var late = new SimpleEventListener(() => calls.Add("late"));
        var removed = new SimpleEventListener(() => calls.Add("removed"));
        // This listener changes the list during the raise. The removal and the addition take
        // effect only on the next raise, so "removed" is still called and "late" is not.
        var first = new SimpleEventListener(() =>
        {
            calls.Add("first");
            simpleEvent.RemoveListener(removed);
            simpleEvent.AddListener(late);
        });
        simpleEvent.AddListener(first);
        simpleEvent.AddListener(removed);

        simpleEvent.Raise();
        // Order() sorts the names, so the test does not fix the order in which listeners run.
        Assert.Equal(new[] { "first", "removed" }, calls.Order());

        calls.Clear();
        simpleEvent.RemoveListener(first);
        // With first removed, only the listener added during the earlier raise remains, giving one
        // call of "late".
        simpleEvent.Raise();
        Assert.Equal(new[] { "late" }, calls);

        var valueEvent = new SimpleEvent<int>(ThreadKind.NotImportant);
        var values = new List<int>();
        valueEvent.AddListener(new SimpleEventListener<int>(values.Add));
        valueEvent.Raise(7);
        Assert.Equal(new[] { 7 }, values);
        // VoidEvent only has to accept a listener without throwing; nothing else is asserted about
        // it.
        IEvent<ISimpleEventListener> voidEvent = new VoidEvent<ISimpleEventListener>();
        voidEvent.AddListener(late);
    }

    [Fact]
    public void EventChecksItsThread()
    {
        // The strategy gets a thread id other than the current one, so a call from the test thread
        // must throw.
        var otherThreadEvent = new Event<ISimpleEventListener>(new CheckThreadStrategy(Environment.CurrentManagedThreadId + 1000));

        Assert.Throws<InvalidOperationException>(() => otherThreadEvent.AddListener(new SimpleEventListener(() => { })));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void PostponedChangesReplayInCallOrderAfterTheOutermostResume(bool addFirst, bool expectedPresent)
    {
        var collection = new EventListenersCollection<string>();
        collection.Add("kept");
        // Postponing twice needs two resumes. Add then Remove leaves x out (count 1), while Remove
        // of a missing x then Add leaves it in (count 2).
        collection.PostponeModifications();
        collection.PostponeModifications();
        if (addFirst)
        {
            collection.Add("x");
            collection.Remove("x");
        }
        else
        {
            collection.Remove("x");
            collection.Add("x");
        }

        // The first resume only ends the inner postpone, so the count is still 1.
        collection.ResumeModifications();
        Assert.Equal(1, collection.Count);
        collection.ResumeModifications();

        Assert.Equal(expectedPresent ? 2 : 1, collection.Count);
        // Adding an item already present leaves the count unchanged.
        collection.Add("kept");
        Assert.Equal(expectedPresent ? 2 : 1, collection.Count);
    }

    [Fact]
    public void FastUnsubscribeHandlersRemoveTheLastEqualHandlerAndCompact()
    {
        var handlers = new FastUnsubscribeHandlers<Action>();
        var calls = new List<int>();
        var actions = Enumerable.Range(0, 20).Select(i => new Action(() => calls.Add(i))).ToArray();
        Action repeated = () => calls.Add(100);
        handlers.Add(repeated);
        foreach (var action in actions)
        {
            handlers.Add(action);
        }

        handlers.Add(repeated);
        // Remove takes the last equal handler: the copy added at the end goes, and the one at the
        // front stays, which is why 100 is called first.
        Assert.True(handlers.Remove(repeated));
        // Sixteen tombstones out of 22 slots compact the list; later removals must find their moved slots.
        foreach (var action in actions.Take(15))
        {
            Assert.True(handlers.Remove(action));
        }

        // actions[17] is removed after the compaction; the second Remove reports false because it
        // is already gone.
        Assert.True(handlers.Remove(actions[17]));
        Assert.False(handlers.Remove(actions[17]));
        foreach (var handler in handlers)
        {
            handler();
        }

        // What remains is repeated at the front, then actions 15, 16, 18 and 19 in the order they
        // were added.
        Assert.Equal(new[] { 100, 15, 16, 18, 19 }, calls);
    }

    [Fact]
    public void WeakDelegateCollectionDropsACollectedTarget()
    {
        var collection = new WeakDelegateCollection();
        var live = new Counter();
        collection.Add(new Action(live.Increment));
        // The forgotten target is made in a non-inlined method so that no local in this frame
        // keeps it reachable when GC.Collect runs.
        AddForgottenTarget(collection);

        GC.Collect();
        GC.WaitForPendingFinalizers();
        foreach (var handler in collection)
        {
            ((Action)handler.GetDelegate())();
        }

        Assert.Equal(1, live.Count);
        Assert.Equal(1, collection.Count);
        // Remove matches a new delegate with the same target and method, not only the same
        // delegate object.
        Assert.True(collection.Remove(new Action(live.Increment)));
        Assert.Equal(0, collection.Count);
        // Keeps live reachable until here, so the collector cannot take it while the test runs.
        GC.KeepAlive(live);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AddForgottenTarget(WeakDelegateCollection collection) => collection.Add(new Action(new Counter().Increment));

    private sealed class Counter
    {
        public int Count { get; private set; }

        public void Increment() => Count++;
    }

    [Fact]
    public void DisposableTokensCounterRaisesWhenItsLastTokenIsDisposed()
    {
        var counter = new DisposableTokensCounter();
        var raised = 0;
        counter.LastTokenDisposed += () => raised++;
        var first = counter.CreateToken();
        var second = counter.CreateToken();

        first.Dispose();
        Assert.Equal(0, raised);
        Assert.True(counter.HasUndisposedTokens);
        // With one token still open nothing was raised; the event fires only once the last token
        // is disposed.
        second.Dispose();

        Assert.Equal(1, raised);
        Assert.False(counter.HasUndisposedTokens);
    }
}
