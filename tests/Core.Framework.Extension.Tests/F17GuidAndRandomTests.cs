/*
 * Checks GuidService's three output forms, the bounds of RandomNumbersService's inclusive draws
 * for several numeric types, and picking a random member. A shuffle must return a new array with
 * the same items. A second test draws from two-value ranges, including the top ends of long and
 * int, to confirm that both ends of each range come up. Draws near the top of each type catch an
 * upper bound that is excluded or lost to overflow.
 */
using Core.Framework.Extension.Guid;
using Core.Framework.Extension.Random;
using Core.Framework.Extension.Random.Collection;

namespace Core.Framework.Extension.Tests;

public class F17GuidAndRandomTests
{
    [Fact]
    public void GuidsComeInEachForm()
    {
        var service = new GuidService();

        // The GUID string is lowercase hex in 8-4-4-4-12 groups.
        Assert.Matches("^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", service.CreateNewGuidString());
        Assert.Matches("^[0-9a-f]{32}$", service.CreateNewGuidStringWithoutHyphens());
        Assert.NotEqual(service.CreateNewGuid(), service.CreateNewGuid());
    }

    [Fact]
    public void RandomValuesStayWithinTheirBoundsAndShufflesKeepTheItems()
    {
        var numbers = new RandomNumbersService();
        var values = new RandomValuesService(numbers);
        var shuffler = new CollectionRandomizationService(new IndexRandomizationService(numbers));
        var items = Enumerable.Range(0, 50).ToArray();

        for (var i = 0; i < 200; i++)
        {
            Assert.InRange(numbers.GetNumberInclusive(-3, 3), -3, 3);
            Assert.InRange(numbers.GetNumberInclusive(10.5m, 11m), 10.5m, 11m);
            Assert.InRange(numbers.GetNumberInclusive(-1.0, 1.0), -1.0, 1.0);
            // The draw without arguments stays between 0 and long.MaxValue.
            Assert.InRange(numbers.GetNumberInclusive(), 0, long.MaxValue);
            Assert.Contains(values.GetRandomMember(items), items);
        }

        var shuffled = shuffler.ShuffleArray(items);
        Assert.NotSame(items, shuffled);
        Assert.Equal(items, shuffled.Order());
        // A one-element array shuffles to the same contents.
        Assert.Equal(new[] { 5 }, shuffler.ShuffleArray(new[] { 5 }));
    }

    [Fact]
    public void WholeNumberDrawsIncludeTheUpperBound()
    {
        var numbers = new RandomNumbersService();
        var drawn = new HashSet<long>();

        for (var i = 0; i < 200; i++)
        {
            drawn.Add(numbers.GetNumberInclusive(0L, 1L));
            // Offsets move the three ranges apart: {0, 1} stays, the long range minus
            // (long.MaxValue - 3) gives {2, 3}, and the int range gives {4, 5}. All six values
            // must appear within the 200 rounds.
            drawn.Add(numbers.GetNumberInclusive(long.MaxValue - 1, long.MaxValue) - (long.MaxValue - 3));
            // The subtraction is done in long via 5L.
            drawn.Add(numbers.GetNumberInclusive(int.MaxValue - 1, int.MaxValue) - (int.MaxValue - 5L));
        }

        Assert.Equal(new long[] { 0, 1, 2, 3, 4, 5 }, drawn.Order());
    }
}
