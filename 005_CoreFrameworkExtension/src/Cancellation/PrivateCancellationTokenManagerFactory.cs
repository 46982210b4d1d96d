/*
 * Factory, exported as IPrivateCancellationTokenManagerFactory with a per-lifetime-scope singleton
 * kind, that builds a new cancellation token manager on every Create call. Each manager gets the
 * shared token factory and the one DummyThreadAssert instance this factory holds, not a thread
 * assert chosen by the caller.
 */
using Autofac;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Cancellation;

[Export(InstanceKind.SingletonPerLifetimeScope, typeof(IPrivateCancellationTokenManagerFactory))]
public class PrivateCancellationTokenManagerFactory : IPrivateCancellationTokenManagerFactory
{
    private readonly IPrivateCancellationTokenFactory _privateCancellationTokenFactory;
    private readonly IThreadAssert _dummyThreadAssert = new DummyThreadAssert();

    public PrivateCancellationTokenManagerFactory(IPrivateCancellationTokenFactory privateCancellationTokenFactory)
    {
        _privateCancellationTokenFactory = privateCancellationTokenFactory;
    }

    public IPrivateCancellationTokenManager Create()
    {
        return new PrivateCancellationTokenManager(_dummyThreadAssert, _privateCancellationTokenFactory);
    }
}
