/*
 * Exposes the current thread's id as a nullable integer, so null is allowed.
 */
namespace Core.Framework.Extension.Threading
{
    public interface ICurrentThreadIdProvider
    {
        int? CurrentThreadId { get; }
    }
}
