/*
 * Makes random numbers from one Random seeded with Environment.TickCount. Every call locks on that
 * Random, because the methods may run on several threads. The integer methods include both ends.
 * The decimal and double methods scale NextDouble, which lies in [0, 1), onto the span from `from`
 * to `to`.
 */
using System;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Random
{
    [Export(typeof(IRandomNumbersService))]
    public class RandomNumbersService : IRandomNumbersService
    {
        private readonly System.Random _randomizer = new System.Random(Environment.TickCount);

        public int GetNumberInclusive(int from, int to)
        {
            lock (_randomizer)
            {
                // to + 1L is computed as a long, so to = int.MaxValue does not overflow.
                // NextInt64's upper bound is exclusive.
                return (int)_randomizer.NextInt64(from, to + 1L);
            }
        }

        public long GetNumberInclusive(long from, long to)
        {
            lock (_randomizer)
            {
                // to + 1 would overflow at long.MaxValue, so the range shifts down by one and the
                // result shifts back. For 0..Max, NextInt64(-1, Max) gives -1..Max-1, and adding 1
                // gives 0..Max.
                return to < long.MaxValue ? _randomizer.NextInt64(from, to + 1) : _randomizer.NextInt64(from - 1, to) + 1;
            }
        }

        public decimal GetNumberInclusive(decimal from, decimal to)
        {
            lock (_randomizer)
            {
                var randomNumber = _randomizer.NextDouble();
                return from + (decimal)(randomNumber * (double)(to - from));
            }
        }

        public double GetNumberInclusive(double from, double to)
        {
            lock (_randomizer)
            {
                var randomNumber = _randomizer.NextDouble();
                return from + randomNumber * (to - from);
            }
        }

        public long GetNumberInclusive()
        {
            // Covers every non-negative long, long.MaxValue included.
            return GetNumberInclusive(0, long.MaxValue);
        }
    }
}
