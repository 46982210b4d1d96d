/*
 * Declares the members of System.Threading.Thread's own API as an interface, so callers can work
 * with a thread through this abstraction.
 */
using System;
using System.Threading;

namespace Core.Framework.Extension.Threading
{
	public interface IThreadBase
	{
		bool IsBackground { get; set; }
		int ManagedThreadId { get; }
		string Name { get; set; }
		void SetApartmentState(ApartmentState apartmentState);
		void Join();
		bool Join(int millisecondsTimeout);
		bool Join(TimeSpan timeout);
		ApartmentState GetApartmentState();
		/// <summary>
		/// Unlike SetApartmentState, which returns nothing, this reports its outcome through the
		/// bool result.
		/// </summary>
		bool TrySetApartmentState(ApartmentState state);

		bool IsAlive { get; }
		bool IsThreadPoolThread { get; }
		ThreadState ThreadState { get; }

		ThreadPriority Priority { get; set; }
	}
}
