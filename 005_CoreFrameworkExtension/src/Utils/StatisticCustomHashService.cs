/*
 * Computes a 32-bit string hash by folding each character into an accumulator with rotate, add and
 * xor. Also defines StructWrapper, a reference wrapper whose equality and hash follow the wrapped
 * value.
 */
using System.Linq;

namespace Core.Framework.Extension.Utils
{
    public static class StatisticCustomHashService
    {
        public static uint GenerateHash(string @string)
        {
            return GenerateHash(0, @string);
        }

        /// <summary>
        /// Passing an earlier hash as left continues it, so GenerateHash(GenerateHash(a), b) equals
        /// GenerateHash(a + b). An empty string returns left unchanged.
        /// </summary>
        public static uint GenerateHash(uint left, string @string)
        {
            return
                @string
                    .Aggregate(left, (current, c) => Combine(current, c));

        }

        static uint Combine(uint h1, uint h2)
        {
            // Parses as ((rotate h1 left by 5) + h1) xor h2. Starting from 0, "A" (65) gives 65.
            // Then "B" (66) gives 2080 + 65 = 2145, and 2145 xor 66 = 2083.
            return (h1 << 5 | h1 >> 27) + h1 ^ h2;
        }
    }

    /// <summary>
    /// Two wrappers are equal when their values are equal, even if they are distinct objects.
    /// </summary>
    public class StructWrapper<T> : System.IEquatable<StructWrapper<T>>
        where T : struct
    {
        public StructWrapper(T value)
        {
            Value = value;
        }

        public T Value
        {
            get;
        }

        public bool Equals(StructWrapper<T> other)
        {
            if(other == null)
            {
                return false;
            }

            if(ReferenceEquals(this, other))
            {
                return true;
            }

            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            if(ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so an instance of a subclass never equals a base
            // StructWrapper.
            return obj.GetType() == GetType() && Equals((StructWrapper<T>) obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
