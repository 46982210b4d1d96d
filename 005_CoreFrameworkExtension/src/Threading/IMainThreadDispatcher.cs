using System;

namespace Core.Framework.Extension.Threading
{
    public interface IMainThreadDispatcher : IThreadDispatcher
    {
        /// <summary>
        /// Blocks until the action has run on the dispatcher's thread.
        /// </summary>
        void ExecuteAndWait(Action actionToExecute, DispatcherPriority priority);
    }

    public interface IUIThreadDispatcher : IThreadDispatcher
    {
    }
}
