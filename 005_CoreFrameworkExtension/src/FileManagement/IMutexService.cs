/*
 * Runs a delegate under a lock named by a subject string within a timeout, or hands out the mutex
 * itself. The generic form passes the delegate's value out, and that value may be null when the
 * call returns false.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.FileManagement
{
    public interface IMutexService
    {
        bool TryInvokeExclusive(string subject, Action @delegate, TimeSpan timeout);
        bool TryInvokeExclusive<T>(string subject, Func<T> @delegate, TimeSpan timeout, [MaybeNullWhen(false)] out T result);
        IMutex GetMutex(bool initiallyOwned, string subject);
    }
}
