using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.FileManagement;

namespace Core.Framework.Extension.Implementation.FileManagement
{
    /// <summary>
    /// Named system mutexes, one per subject (a file path turned into a mutex name), so the lock
    /// holds across processes. An abandoned mutex counts as acquired; a delegate that throws is
    /// logged and reported as false, as is a subject that makes no valid mutex name.
    /// </summary>
    [Export(InstanceKind.Singleton, typeof(IMutexService))]
    public sealed class MutexService : IMutexService
    {
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(MutexService));

        public bool TryInvokeExclusive(string subject, Action @delegate, TimeSpan timeout) =>
            TryInvokeExclusive(subject, () => { @delegate(); return true; }, timeout, out _);

        public bool TryInvokeExclusive<T>(string subject, Func<T> @delegate, TimeSpan timeout, [MaybeNullWhen(false)] out T result)
        {
            result = default;
            try
            {
                using var mutex = GetMutex(false, subject);
                if (!Acquire(mutex, timeout))
                {
                    return false;
                }

                try
                {
                    result = @delegate();
                    return true;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
            catch (Exception e)
            {
                Logger.Warn(e, $"Exclusive call on {subject} failed");
                return false;
            }
        }

        public IMutex GetMutex(bool initiallyOwned, string subject) => new MutexWrapper(new Mutex(initiallyOwned, subject.ToMutexName()));

        private static bool Acquire(IMutex mutex, TimeSpan timeout)
        {
            try
            {
                return mutex.WaitOne(timeout);
            }
            catch (AbandonedMutexException)
            {
                // The previous owner ended while holding it; the wait still hands it to this thread.
                return true;
            }
        }

        private sealed class MutexWrapper(Mutex mutex) : IMutex
        {
            public bool WaitOne() => mutex.WaitOne();
            public bool WaitOne(TimeSpan timeout) => mutex.WaitOne(timeout);
            public bool WaitOne(int millisecondsTimeout) => mutex.WaitOne(millisecondsTimeout);
            public void ReleaseMutex() => mutex.ReleaseMutex();
            public void Dispose() => mutex.Dispose();
        }
    }
}
