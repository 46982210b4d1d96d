/*
 * Runs two parallel sets of callback types side by side: those reached through the Callbacks
 * qualifier and those imported from Threading.Callbacks. Wrappers pass their arguments to the
 * wrapped delegate. Their equality depends on both the delegate and the wrapper type. Cancelable
 * actions run their delegate only while the token is not cancelled. The task-bearing form records
 * completion, cancellation or a fault on its Task instead of throwing.
 */
using Core.Framework.Extension.Threading.Callbacks;

namespace Core.Framework.Extension.Tests;

public class F08CallbacksTests
{
    [Fact]
    public void WrappersPassTypedValuesAndCompareByTheirDelegate()
    {
        var received = new List<string>();
        Action<string> callback = received.Add;
        Action<int, string> cmdCallback = (value, cmdId) => received.Add(cmdId + ":" + value);
        // Each array pairs one wrapper of each kind around the same delegate, so every check below
        // covers both implementations.
        ICallbackWrapper[] wrappers = { new Callbacks.CallbackWrapper<string>(callback), new CallbackWrapper<string>(callback) };
        ICallbackWithCmdIdWrapper[] cmdWrappers = { new Callbacks.CallbackWithCmdIdWrapper<int>(cmdCallback), new CallbackWithCmdIdWrapper<int>(cmdCallback) };

        foreach (var wrapper in wrappers)
        {
            wrapper.Invoke("a");
            // The wrapper takes its argument untyped and casts it, so an int where a string is
            // expected throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => wrapper.Invoke(1));
        }

        foreach (var wrapper in cmdWrappers)
        {
            wrapper.Invoke(5, "c");
        }

        // Both wrappers forward to the same list, so each value appears twice, in call order.
        Assert.Equal(new[] { "a", "a", "c:5", "c:5" }, received);
        Assert.Equal(new Callbacks.CallbackWrapper<string>(callback), wrappers[0]);
        Assert.Equal(new CallbackWithCmdIdWrapper<int>(cmdCallback), cmdWrappers[1]);
        Assert.NotEqual(new CallbackWrapper<string>(_ => { }), wrappers[1]);
        // The two wrappers hold the same delegate but are of different types, and Equals is false,
        // so equality needs the type to match as well.
        Assert.False(wrappers[0].Equals(wrappers[1]));
    }

    [Fact]
    public void CancelableActionsRunUntilCancelledAndNotAfter()
    {
        using var source = new CancellationTokenSource();
        var runs = 0;
        var plain = new Callbacks.CancelableAction(() => runs++, source.Token);
        var threadingPlain = new CancelableAction(() => runs++, source.Token);
        var withTask = new CancelableActionFactory().Create(() => runs++, source.Token);
        // This action is created before the cancel but first run after it, so its Task ends
        // cancelled instead of completed.
        var later = new Callbacks.CancelableActionFactory().Create(() => runs++, source.Token);

        plain.ExecuteIfNotCanceled();
        threadingPlain.ExecuteIfNotCanceled();
        withTask.ExecuteIfNotCanceled();
        Assert.Equal(3, runs);
        Assert.True(withTask.Task.IsCompletedSuccessfully);

        source.Cancel();
        plain.ExecuteIfNotCanceled();
        threadingPlain.ExecuteIfNotCanceled();
        later.ExecuteIfNotCanceled();

        // Still 3: none of the three calls after Cancel ran its delegate.
        Assert.Equal(3, runs);
        Assert.True(later.Task.IsCanceled);
    }

    [Fact]
    public void CancelableActionWithTaskFaultsItsTaskInsteadOfThrowing()
    {
        var action = new CancelableActionWithTask(() => throw new FormatException(), CancellationToken.None);

        // The FormatException comes back only through Task.Exception; ExecuteIfNotCanceled itself
        // returns normally.
        action.ExecuteIfNotCanceled();

        Assert.IsType<FormatException>(action.Task.Exception!.InnerException);
    }
}
