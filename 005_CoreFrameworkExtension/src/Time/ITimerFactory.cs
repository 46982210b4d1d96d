/*
 * Declares creation of an IThreadingTimer from a callback, a millisecond delay and an optional
 * period.
 */
using System;

namespace Core.Framework.Extension.Time
{
	public interface ITimerFactory
	{
		IThreadingTimer CreateThreadingTimer(Action callback, int delayInMilliseconds);

		IThreadingTimer CreateThreadingTimer(Action callback, int delayInMilliseconds, int period);
	}
}
