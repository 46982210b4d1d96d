using System;

namespace Core.Framework.Extension.Threading.Asserts
{
    /// <summary>
    /// Accepts calls from one managed thread only.
    /// </summary>
    public class CheckThreadStrategy : IThreadAssert
    {
        private readonly int _threadId;

        public CheckThreadStrategy(int threadId)
        {
            _threadId = threadId;
        }

        public void AssertThread()
        {
            if (Environment.CurrentManagedThreadId != _threadId)
                throw new InvalidOperationException(
                    $"Called on thread {Environment.CurrentManagedThreadId}, expected thread {_threadId}.");
        }

        public int ThreadId() => _threadId;
    }

    /// <summary>
    /// Bound to the thread that creates it.
    /// </summary>
    public class CurrentThreadAssert : CheckThreadStrategy
    {
        public CurrentThreadAssert()
            : base(Environment.CurrentManagedThreadId)
        {
        }
    }

    /// <summary>
    /// Accepts every thread.
    /// </summary>
    public class DummyThreadAssert : IThreadAssert
    {
        public void AssertThread()
        {
        }

        public int ThreadId() => Environment.CurrentManagedThreadId;
    }
}
