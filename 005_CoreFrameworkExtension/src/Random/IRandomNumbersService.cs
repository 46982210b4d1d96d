/*
 * Produces numbers between two bounds for int, long, decimal and double, and adds a parameterless
 * long overload.
 */
namespace Core.Framework.Extension.Random
{
    public interface IRandomNumbersService
    {
        int GetNumberInclusive(int from, int to);

        long GetNumberInclusive(long from, long to);

        decimal GetNumberInclusive(decimal from, decimal to);

        double GetNumberInclusive(double from, double to);

        long GetNumberInclusive();
    }
}
