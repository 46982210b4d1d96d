/*
 * Declares two ways to run an action at a DispatcherPriority: an awaitable ExecuteAsync that takes
 * a cancellation token, and a void Execute.
 */
using Core.Framework.Extension.Cancellation;
using System;
using System.Threading.Tasks;

namespace Core.Framework.Extension.Threading
{
	public interface IThreadDispatcher
	{
		Task ExecuteAsync(Action actionToExecute, DispatcherPriority priority, IPublicCancellationToken cancellationToken);

		void Execute(Action actionToExecute, DispatcherPriority priority);
	}
}
