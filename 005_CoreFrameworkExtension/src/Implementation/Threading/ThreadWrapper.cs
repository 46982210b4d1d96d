/*
 * Wraps a dedicated System.Threading.Thread whose body is a supplied delegate. ThreadWrapperBase
 * creates the named thread with the abstract ThreadStart as its entry point and forwards join,
 * apartment, priority and status members. The two derived wrappers start the thread with or
 * without a typed state argument, run the delegate, and pass any exception to
 * OnUnhandledException, which subclasses must implement.
 */
using System;
using System.Threading;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Implementation.Threading
{
    public abstract class ThreadWrapper<T> : ThreadWrapperBase, IThread<T>
    {
        private readonly Action<T> _runDelegate;
        
        protected ThreadWrapper(string name, Action<T> runDelegate): base(name)
        {
            _runDelegate = runDelegate;
        }

        public void Start(T state)
        {
            // Thread.Start works once; a second call throws ThreadStateException. The state
            // travels as object and is cast back in ThreadStart.
            Thread.Start(state);
        }
        
        protected override void ThreadStart(object state)
        {
            try
            {
                _runDelegate((T)state);
            }
            catch(Exception exception)
            {
                // Catching here keeps exceptions from escaping the thread, where an unhandled
                // exception would end the process.
                OnUnhandledException(exception);
            }
        }

        protected abstract void OnUnhandledException(Exception exception);
    }

    public abstract class ThreadWrapper : ThreadWrapperBase, IThread
    {
        private readonly Action _runDelegate;
        
        protected ThreadWrapper(string name, Action runDelegate): base(name)
        {
            _runDelegate = runDelegate;
        }

        public void Start()
        {
            Thread.Start();
        }
        
        protected override void ThreadStart(object state)
        {
            try
            {
                _runDelegate();
            }
            catch(Exception exception)
            {
                OnUnhandledException(exception);
            }
        }

        protected abstract void OnUnhandledException(Exception exception);
    }

    public abstract class ThreadWrapperBase: IThreadBase
    {
        protected readonly Thread Thread;

        protected ThreadWrapperBase(string name)
        {
            // The entry point is bound in the base constructor, but it runs only after Start, by
            // which time derived constructors have set _runDelegate.
            Thread = new Thread(ThreadStart) {Name = name};
        }

        public void Join() => Thread.Join();
        public bool Join(int millisecondsTimeout) => Thread.Join(millisecondsTimeout);
        public bool Join(TimeSpan timeout) => Thread.Join(timeout);
        public ApartmentState GetApartmentState() => Thread.GetApartmentState();
        public bool TrySetApartmentState(ApartmentState state) => Thread.TrySetApartmentState(state);
        /// <summary>
        /// The apartment state must be set before Start; TrySetApartmentState returns false instead
        /// of throwing when it cannot be changed.
        /// </summary>
        public void SetApartmentState(ApartmentState state) => Thread.SetApartmentState(state);
        public int ManagedThreadId => Thread.ManagedThreadId;
        public bool IsBackground { get => Thread.IsBackground; set => Thread.IsBackground = value; }
        /// <summary>
        /// Throws when the thread has no name, as when the constructor received null.
        /// </summary>
        public string Name { get => Thread.Name ?? throw new InvalidOperationException(); set => Thread.Name = value; }
        public bool IsAlive => Thread.IsAlive;
        public bool IsThreadPoolThread => Thread.IsThreadPoolThread;
        public ThreadState ThreadState => Thread.ThreadState;
        public ThreadPriority Priority { get => Thread.Priority; set => Thread.Priority = value; }

        protected abstract void ThreadStart(object state);
    }
}
