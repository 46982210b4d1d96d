/*
 * Declares stopwatch controls Start, Restart and Stop, plus Elapsed and IsStarted readings.
 */
using System;

namespace Core.Framework.Extension.Time
{
	public interface IStopwatch
	{
		TimeSpan Elapsed { get; }

		void Start();

		void Restart();

		void Stop();

		bool IsStarted { get; }
	}
}
