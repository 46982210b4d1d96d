using System;

namespace Core.Framework.Extension.Threading
{
    /// <summary>
    /// Runs work off the calling thread.
    /// </summary>
    public interface IInvokeActionService
    {
        void ExecuteAsync<T>(Func<T> threadPoolFunc, Action<TaskResultArgs<T>> continueWith);

        void ExecuteAsync(Action action);
    }

    /// <summary>
    /// The outcome of a background function: either its result or the exception it threw.
    /// </summary>
    public abstract record TaskResultArgs<T>
    {
        private TaskResultArgs()
        {
        }

        public sealed record Success(T Result) : TaskResultArgs<T>;

        public sealed record Failure(Exception Exception) : TaskResultArgs<T>;
    }
}
