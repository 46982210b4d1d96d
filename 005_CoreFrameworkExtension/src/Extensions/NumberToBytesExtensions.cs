/*
 * Converts megabyte or gigabyte counts to byte counts as long.
 */
namespace Core.Framework.Extension.Extensions
{
    public static class NumberToBytesExtensions
    {
        const long GbSize = 1024L*1024L*1024L;
        const long MbSize = 1024L*1024L;

        public static long MB(this int size)
        {
            return checked(size*MbSize);
        }

        public static long GB(this int size)
        {
            return checked(size*GbSize);
        }

        public static long MB(this double size)
        {
            // The fraction is truncated, e.g. 1.5 gives 1572864; a result outside the long range
            // throws OverflowException.
            return checked((long) (size*MbSize));
        }
    }
}
