/*
 * Declares a disposable signal with Set, WaitOne with or without a timeout, and an IsDisposed
 * flag.
 */
using System;

namespace Core.Framework.Extension.Threading
{
	public interface ISynchronizationEvent : IDisposable
	{
		void Set();

		bool WaitOne();

		bool WaitOne(TimeSpan timeout);

		bool IsDisposed { get; }
	}
}
