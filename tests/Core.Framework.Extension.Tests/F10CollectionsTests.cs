/*
 * Covers the observable collections from ObservableCollectionFactory, look-ahead enumeration,
 * delegate-backed comparison and null-tolerant event raising. Create copies its source list, so
 * later changes to the source are neither seen nor reported. Only changes made through the
 * collection raise events. The deferrable collection holds back notifications while any
 * DeferNotifications scope is open, and reports one Reset when the outer scope closes.
 */
using System.Collections;
using System.Collections.Specialized;
using Core.Framework.Extension.Collections;
using Core.Framework.Extension.Collections.Extensions;

namespace Core.Framework.Extension.Tests;

public class F10CollectionsTests
{
    [Fact]
    public void ObservableCollectionsRaiseTheirChanges()
    {
        var factory = new ObservableCollectionFactory();
        var source = new List<int> { 1, 2 };
        var collection = factory.Create(source);
        var deferrable = factory.CreateDeferrable<int>();
        var actions = new List<NotifyCollectionChangedAction>();
        collection.CollectionChanged += (_, args) => actions.Add(args.Action);
        deferrable.CollectionChanged += (_, args) => actions.Add(args.Action);

        // The collection was copied at Create, so this raises nothing and stays out of it: the
        // collection is {1, 2} plus 4 minus its first item, giving {2, 4}.
        source.Add(3);
        collection.Add(4);
        collection.RemoveAt(0);
        // Two adds inside nested deferral scopes yield a single Reset, and closing the inner scope
        // alone reports nothing.
        using (deferrable.DeferNotifications())
        {
            using (deferrable.DeferNotifications())
            {
                deferrable.Add(1);
            }

            deferrable.Add(2);
        }

        Assert.Equal(new[] { 2, 4 }, collection);
        Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }, actions);
        Assert.Empty(factory.Create<int>());
    }

    [Fact]
    public void PreviewEnumeratorPeeksAheadWithoutLosingItems()
    {
        using var enumerator = new PreviewEnumerator<int>(((IEnumerable<int>)new[] { 1, 2 }).GetEnumerator());

        Assert.True(enumerator.MoveNext());
        // Each TryGetForward looks one item further ahead: the first gives 2 and the second finds
        // nothing past it. Current stays 1 and MoveNext still returns the peeked 2, so peeking
        // consumes nothing.
        Assert.True(enumerator.TryGetForward(out var next) && next == 2);
        Assert.False(enumerator.TryGetForward(out _));
        Assert.Equal(1, enumerator.Current);
        Assert.True(enumerator.MoveNext());
        Assert.Equal(2, enumerator.Current);
        Assert.False(enumerator.MoveNext());
    }

    [Fact]
    public void RelayComparerSortsByItsDelegateAndRaiseSkipsMissingHandlers()
    {
        var list = new ArrayList { "ccc", "a", "bb" };
        // The delegate compares by length, so the sort gives a, bb, ccc regardless of alphabet.
        list.Sort(new RelayComparer((x, y) => ((string)x!).Length.CompareTo(((string)y!).Length)));
        Assert.Equal(new object[] { "a", "bb", "ccc" }, list.ToArray());

        var collection = new ObservableEnumerableCollection<int>();
        NotifyCollectionChangedEventHandler handler = null;
        // Raise on a null handler returns without throwing.
        handler.Raise(collection, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        object sender = null;
        handler += (s, _) => sender = s;
        handler.Raise(collection, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        // Raise passes the given collection through as the sender.
        Assert.Same(collection, sender);
    }
}
