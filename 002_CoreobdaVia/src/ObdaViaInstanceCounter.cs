using System.Collections.Concurrent;

namespace Core.obdaVia
{
	internal class ObdaViaInstanceCounter<T>
	{
		public uint Increment(T instance)
		{
			// Counts start at one for a first-seen value and grow per equal key from the stored
			// count, so concurrent calls lose no increment; passing uint.MaxValue throws
			// OverflowException instead of wrapping to zero.
			return _counterByHashCode.AddOrUpdate(instance,
				1,
				(_, actualCount) => checked(actualCount + 1));
		}

		private readonly ConcurrentDictionary<T, uint> _counterByHashCode = new ConcurrentDictionary<T,uint>();
	}
}
