/*
 * Declares a disposable timer that can be rescheduled through Change with a delay, or a delay and
 * period, and halted with Stop.
 */
using System;

namespace Core.Framework.Extension.Time
{
	public interface IThreadingTimer : IDisposable
	{
		void Change(int delay);

		void Change(int delay, int period);

		void Stop();
	}
}
