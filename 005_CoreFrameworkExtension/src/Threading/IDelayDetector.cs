/*
 * Declares a write-only Interval setting, a parameterless Delay event and a Detect call.
 */
using System;

namespace Core.Framework.Extension.Threading
{
	public interface IDelayDetector
	{
		TimeSpan Interval { set; }

		event Action Delay;

		void Detect();
	}
}
