using System.Collections.Concurrent;

namespace Core.obdaVia
{
	internal class ObdaViaInstanceCounter<T>
	{
		public uint Increment(T instance)
		{
			uint actualCount;
			if (!_counterByHashCode.TryGetValue(instance, out actualCount))
			{
				actualCount = 0;
			}

			// Counts start at one for a first-seen value and grow per equal key; passing
			// uint.MaxValue throws OverflowException instead of wrapping to zero.
			actualCount = checked(actualCount + 1);
			_counterByHashCode.AddOrUpdate(instance,
				actualCount,
				(_, __) => actualCount);
			return actualCount;
		}

		private readonly ConcurrentDictionary<T, uint> _counterByHashCode = new ConcurrentDictionary<T,uint>();
	}
}
