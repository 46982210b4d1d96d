/*
 * Entry points for public tokens: a shared None instance, and From, which wraps a System.Threading
 * token together with a thread assert in a new implementation object.
 */
using System.Runtime.ExceptionServices;
using System.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Cancellation;

public static class PublicCancellationToken
{
    public static readonly IPublicCancellationToken None = new NoneCancellationToken();

    public static IPublicCancellationToken From(CancellationToken systemThreadingToken,
        IThreadAssert threadAssert)
    {
        return new PublicCancellationTokenImplementation(threadAssert, systemThreadingToken);
    }
}
