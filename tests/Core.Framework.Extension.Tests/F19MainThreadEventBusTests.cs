/*
 * Checks that the main-thread event bus delivers each sent message on the dispatcher thread, only
 * to handlers subscribed for exactly that message's type, and that delivery stops after
 * Unsubscribe.
 */
using System.Collections.Concurrent;
using Core.Framework.Extension.Implementation.EventBus;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Tests;

public class F19MainThreadEventBusTests
{
    [Fact]
    public async Task DeliversToSubscribersOfTheExactTypeOnTheDispatcherThreadUntilTheyUnsubscribe()
    {
        using var dispatcher = new MainThreadDispatcher();
        var dispatcherThread = await dispatcher.ThreadIdAsync();
        var bus = new MainThreadEventBus(dispatcher);
        var received = new ConcurrentQueue<(string Message, int Thread)>();
        Action<string> onString = message => received.Enqueue((message, Environment.CurrentManagedThreadId));
        Action<object> onObject = message => received.Enqueue(("object", Environment.CurrentManagedThreadId));
        bus.Subscribe(onString);
        bus.Subscribe(onObject);

        bus.Send("first");
        bus.Send(42);
        // Delivery and this probe share the middle priority, so the probe runs after the deliveries.
        await dispatcher.Yield().WithinTimeout();
        bus.Unsubscribe(onString);
        bus.Send("second");
        await dispatcher.Yield().WithinTimeout();

        // Only 'first' arrives. The string and int messages skip the object handler, and 'second'
        // is sent after the string handler has left.
        Assert.Equal([("first", dispatcherThread)], received);
    }
}
