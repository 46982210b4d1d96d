/*
 * Checks the cancellation tokens. Cancelling a private token reaches its public token, the system
 * token, linked sources and task registrations. A token cancels only on the thread that made it, a
 * manager recreates its token, the None token never cancels, and CancelAfter rejects negative
 * delays. CancelledRightAfterTheCheck wraps a token to force cancellation between a registration's
 * check and its subscription.
 */
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Tests;

public class F07CancellationTests
{
    [Fact]
    public void CancellingAPrivateTokenCancelsEverythingThatFollowsIt()
    {
        var factory = new PrivateCancellationTokenFactory();
        var token = factory.Create();
        var canceled = 0;
        // Counts Canceled calls, so the second cancel below must not raise the event again.
        token.PublicToken.Canceled += () => canceled++;
        var registered = new TaskCompletionSource();
        using var registration = registered.CancelBy(token.PublicToken);
        using var linked = ((IPublicCancellationLinkedTokenSourceFactory)factory).Create(token.PublicToken, PublicCancellationToken.None);
        // A source that follows only None, so it stays uncancelled when the private token is
        // cancelled.
        using var unrelated = factory.Create(PublicCancellationToken.None);

        token.Cancel();
        // TryCancel on a token that is already cancelled must neither throw nor raise Canceled
        // again, so canceled stays at 1.
        token.TryCancel();

        Assert.True(token.IsCanceled && token.PublicToken.IsCanceled && token.SystemThreadingToken.IsCancellationRequested);
        Assert.Equal(1, canceled);
        Assert.True(registered.Task.IsCanceled);
        Assert.True(linked.Token.IsCanceled);
        Assert.False(unrelated.PublicCancellationToken.IsCanceled);
        Assert.Throws<OperationCanceledException>(() => linked.Token.ThrowIfCancellationRequested());
        var late = new TaskCompletionSource();
        // Attaching to a token that is already cancelled cancels the task at once.
        late.CancelBy(token.PublicToken);
        Assert.True(late.Task.IsCanceled);
    }

    [Fact]
    public void ALinkedSourceOverNoTokensCancelsOnlyWhenCancelledItself()
    {
        using var source = (PrivateCancellationTokenSource)new PrivateCancellationTokenFactory().Create(new DummyThreadAssert(), []);

        Assert.False(source.Token.IsCanceled);
        source.Cancel();
        Assert.True(source.Token.IsCanceled);
    }

    // Reports the token as not cancelled and cancels it right after, as another thread may do
    // between a registration's check and its subscription.
    private sealed class CancelledRightAfterTheCheck(IPrivateCancellationToken inner) : IPublicCancellationToken
    {
        public bool IsCanceled
        {
            get
            {
                var canceled = inner.IsCanceled;
                inner.TryCancel();
                return canceled;
            }
        }

        public event Action Canceled
        {
            add => inner.PublicToken.Canceled += value;
            remove => inner.PublicToken.Canceled -= value;
        }

        public void ThrowIfCancellationRequested() => inner.PublicToken.ThrowIfCancellationRequested();

        public CancellationToken SystemThreadingToken => inner.SystemThreadingToken;
    }

    [Fact]
    public void ARegistrationCancelsTheTaskWhenTheTokenIsCancelledWhileItSubscribes()
    {
        var factory = new PrivateCancellationTokenFactory();
        var plain = new TaskCompletionSource();
        var typed = new TaskCompletionSource<int>();

        // Each wrapper reports false and is then cancelled before the registration subscribes, yet
        // both tasks are expected to end cancelled.
        using var plainRegistration = plain.CancelBy(new CancelledRightAfterTheCheck(factory.Create()));
        using var typedRegistration = PublicCancellationTokenRegistration<int>.Attach(typed, new CancelledRightAfterTheCheck(factory.Create()));

        Assert.True(plain.Task.IsCanceled);
        Assert.True(typed.Task.IsCanceled);
    }

    [Fact]
    public void ATokenIsCancelledOnlyOnTheThreadThatCreatedIt()
    {
        var token = new PrivateCancellationTokenFactory().Create();

        Exception error = null;
        // Record.Exception catches what Cancel throws on the other thread, so the test thread can
        // assert on it.
        var thread = new Thread(() => error = Record.Exception(token.Cancel));
        thread.Start();
        thread.Join();

        Assert.IsType<InvalidOperationException>(error);
        // The rejected call leaves the token uncancelled.
        Assert.False(token.IsCanceled);
    }

    [Fact]
    public void ManagerCancelsItsTokenAndRecreatesIt()
    {
        var manager = new PrivateCancellationTokenManagerFactory(new PrivateCancellationTokenFactory()).Create();
        var first = manager.Token;

        // The current token is cancelled, and the returned new token becomes Token.
        var second = manager.TryCancelAndRecreate();

        Assert.True(first.IsCanceled);
        Assert.Same(second, manager.Token);
        Assert.False(second.IsCanceled);
        // Disposing the manager cancels its current token.
        manager.Dispose();
        Assert.True(second.IsCanceled);
    }

    [Fact]
    public void NoneTokenNeverCancels()
    {
        var none = PublicCancellationToken.None;
        // The handler throws, so the test fails if Canceled is ever raised;
        // ThrowIfCancellationRequested must not throw either.
        none.Canceled += () => throw new InvalidOperationException();
        none.ThrowIfCancellationRequested();

        Assert.False(none.IsCanceled || none.SystemThreadingToken.CanBeCanceled);
        var pending = new TaskCompletionSource();
        // Attaching to None leaves the task pending.
        pending.CancelBy(none);
        Assert.False(pending.Task.IsCompleted);
    }

    [Fact]
    public void CancelAfterCancelsTheSourceOnceTheDelayHasPassed()
    {
        using var source = new CancellationTokenSource();

        // The extension class is named explicitly, because the instance method CancelAfter of
        // CancellationTokenSource would otherwise be chosen over the extension.
        Assert.Throws<ArgumentOutOfRangeException>(() => CancellationTokenSourceExtensions.CancelAfter(source, TimeSpan.FromMilliseconds(-2)));
        CancellationTokenSourceExtensions.CancelAfter(source, TimeSpan.FromMilliseconds(1));

        // Waits up to ten seconds for the 1 ms delay to cancel the source.
        Assert.True(source.Token.WaitHandle.WaitOne(10000));
    }
}
