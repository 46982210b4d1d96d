/*
 * Calls the library's extension helpers on small literal inputs and pins the exact results, so
 * each assertion also serves as a worked example. They are grouped into collections with byte
 * reinterpretation, numbers, dates kept within the UTC bounds, and a mix of string, expression,
 * enum and socket helpers. The byte test reads into an array's padding to prove nothing is written
 * past the whole elements.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Tests;

public class F16ExtensionHelpersTests
{
    [Fact]
    public void CollectionHelpersJoinSelectAndFill()
    {
        var queue = new Queue<int>(new[] { 7 });
        var dictionary = new Dictionary<string, List<int>>();
        // GetOrCreateItem creates the list on first use and returns the same list afterwards, so
        // both adds land in one list.
        dictionary.GetOrCreateItem("a").Add(1);
        dictionary.GetOrCreateItem("a").Add(2);

        Assert.Equal("a|b", new[] { 'a', 'b' }.JoinToString("|"));
        // The filter runs on the inputs before conversion: only 2 and 4 pass and become strings.
        Assert.Equal(new[] { "2", "4" }, new[] { 1, 2, 3, 4 }.SelectArray(i => i.ToString(), i => i % 2 == 0));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 1 }.ConcatArrays(2, 3));
        Assert.Equal(new[] { 1, 2 }, dictionary["a"]);
        // It is called statically because call syntax would pick Queue's own instance TryDequeue
        // over the extension.
        Assert.True(QueueExtensions.TryDequeue(queue, out var item) && item == 7);
        Assert.False(QueueExtensions.TryDequeue(queue, out _));
        // Going through bytes and back keeps 258 and -1 exactly.
        Assert.Equal(new[] { 258, -1 }, new[] { 258, -1 }.ToByteArray().ToStructArray<int>());
    }

    [Fact]
    public void LinkedListInsertAddsTheItemAtItsIndex()
    {
        var list = new LinkedList<int>(new[] { 1, 3 });

        list.Insert(1, 2);

        Assert.Equal(new[] { 1, 2, 3 }, list);
    }

    [Fact]
    public void ToStructArrayCopiesOnlyTheBytesOfWholeElements()
    {
        var shorts = new byte[] { 1, 2, 0xAB }.ToStructArray<short>();

        // Three bytes hold one whole short plus one spare byte. The bytes 1 and 2 read as 0x0201,
        // and 0xAB is dropped.
        Assert.Equal(new short[] { 0x0201 }, shorts);
        // The byte after the one element lies in the array's padding and must stay untouched.
        Assert.Equal(0, Unsafe.Add(ref Unsafe.As<short, byte>(ref MemoryMarshal.GetArrayDataReference(shorts)), 2));
    }

    [Fact]
    public void ExceptKeepsRepeatedItemsAndAreEquivalentCountsNulls()
    {
        // Every 2 is removed and the repeated 1s and 3s stay, unlike LINQ's set-based Except.
        Assert.Equal(new[] { 1, 1, 3, 3 }, new[] { 1, 1, 2, 3, 3 }.Except(2));
        Assert.True(new[] { "a", null, null }.AreEquivalent(new[] { null, "a", null }));
        // Counts matter: two nulls and one "a" do not match one null and two "a"s.
        Assert.False(new[] { "a", null, null }.AreEquivalent(new[] { null, "a", "a" }));
        // Lists of different length are never equivalent.
        Assert.False(new[] { "a", null }.AreEquivalent(new[] { "a" }));
    }

    [Fact]
    public void NumberHelpersConvertRoundAndParse()
    {
        Assert.Equal(TimeSpan.FromSeconds(5), 5.Seconds());
        // 3 × 1024 × 1024 = 3145728.
        Assert.Equal(3145728, 3.MB());
        // 2.5 rounds to 3, away from zero, where Math.Round's default would give 2.
        Assert.Equal(3, 2.5.Round());
        // RoundDown moves toward negative infinity, so -1.231 becomes -1.24, while truncation
        // below moves toward zero: -1.239 becomes -1.23.
        Assert.Equal(-1.24m, (-1.231m).RoundDown(2));
        Assert.Equal(-1.23m, (-1.239m).TruncateWithPrecision(2));
        // 2345.45 is shown in thousands with one decimal: 2.3 with the "k" prefix.
        Assert.Equal("2.3k", 2345.45m.ToAmountWithPowerPrefixString(1));
        Assert.Equal(1000, "1 000".StringToInteger());
        // 3000000000 is above int.MaxValue, so the default -1 comes back.
        Assert.Equal(-1, "3000000000".StringToIntegerOrDefault(-1));
        // Zero is not valid, and a negative value is valid only with allowNegative.
        Assert.False(0.0.IsValid());
        Assert.True((-2).IsValid(allowNegative: true));
        // NaN has no integer value, so the conversion throws OverflowException.
        Assert.Throws<OverflowException>(() => double.NaN.ToInt());
    }

    [Fact]
    public void DateHelpersStayWithinTheUtcBounds()
    {
        var thursday = new DateTime(2024, 3, 7, 15, 30, 45, 500);

        Assert.Equal(DateTimeKind.Utc, DateTimeUtc.MaxValue.Kind);
        // Adding past DateTime.MaxValue stops at DateTimeUtc.MaxValue instead of throwing.
        Assert.Equal(DateTimeUtc.MaxValue.Ticks, DateTime.MaxValue.AddTicksSafely(5).Ticks);
        Assert.Equal(DateTimeUtc.SafeMinValue, DateTimeUtc.MinValue.CalendarSafe());
        Assert.Equal(new DateTime(2024, 3, 4), thursday.ThisWeekMonday());
        Assert.Equal(new DateTime(2024, 3, 7, 23, 59, 59, 999), thursday.EndOfTheDay());
        Assert.Equal(new DateTime(2024, 3, 7, 15, 30, 0), thursday.TruncateToMinutes());
        // The week counts from Sunday here, while ThisWeekMonday goes back to Monday. Thursday
        // 15:30:45.500 is 4 × 86400 + 54000 + 1800 + 45 = 401445 seconds in, with the milliseconds
        // dropped.
        Assert.Equal(4 * 86400 + 15 * 3600 + 30 * 60 + 45, thursday.GetSecondsFromStartOfTheWeek());
        // A leap day has no match in a non-leap year, so the exact year change fails.
        Assert.False(new DateTime(2024, 2, 29).TryWithYearExact(2021, out _));
    }

    /// <summary>
    /// Counts the calendar months the range touches, not elapsed months. From the last day of one
    /// month to the middle of the next counts 2; from the 10th to the 5th two months later counts
    /// 3.
    /// </summary>
    [Theory]
    [InlineData("2024-01-10", "2024-01-25", 1)]
    [InlineData("2024-01-20", "2024-01-25", 1)]
    [InlineData("2024-01-31", "2024-02-15", 2)]
    [InlineData("2024-01-10", "2024-03-05", 3)]
    public void GetMonthsCountCountsTheCalendarMonthsTouched(string start, string end, int expected)
    {
        Assert.Equal(expected, DateTimeExtensions.GetMonthsCount(DateTime.Parse(start), DateTime.Parse(end)));
    }

    [Fact]
    public void OtherHelpersMapNameAndHide()
    {
        Expression<Func<Holder, int>> property = holder => holder.Value;
        var target = new Holder();
        // The compiled setter assigns Value even though its setter is private.
        property.InitializeSetter()(target, 4);
        using var stream = new MemoryStream(new byte[2]);
        stream.ReadByte();

        Assert.Equal("a_b_c", $"a{Path.DirectorySeparatorChar}b{Path.AltDirectorySeparatorChar}c".ToMutexName());
        // The token value, up to '&', becomes five asterisks whatever its length.
        Assert.Equal("url?token=*****&x=1", "url?token=abc.DEF-1==&x=1".HideTokens());
        Assert.Equal(4, property.InitializeGetter()(target));
        Assert.Equal("Value", property.GetName());
        // Stepping past the last member, Saturday, wraps to the first, Sunday.
        Assert.Equal(DayOfWeek.Sunday, DayOfWeek.Saturday.GetNextEnumValue());
        Assert.True(((DayOfWeek)9).IsUnknownEnumValue());
        Assert.Equal(12, Regex.Match("v12", @"v(?<n>\d+)").GetInt("n"));
        // ResetPosition returns the stream itself, moved back to 0 from 1 after ReadByte.
        Assert.Equal(0, stream.ResetPosition().Position);
        Assert.True('7'.IsAsciiDigit() && !'é'.IsAsciiLetter());
        Assert.Equal("-", ((int?)null).ToStringOrDefault("-"));
        Assert.Null(false.ThenNullable(3));
        Assert.Equal(10, true.ThenNullable(10));
        // Each domain address family maps to the system type and back unchanged.
        Assert.All(Enum.GetValues<Sockets.AddressFamily>(), family => Assert.Equal(family, family.ToSystemType().ToDomain()));
        Assert.Equal(System.Net.Sockets.ProtocolType.Tcp, Sockets.ProtocolType.Tcp.ToSystemType());
        Assert.Equal(System.Net.Sockets.SocketType.Dgram, Sockets.SocketType.Dgram.ToSystemType());
    }

    private sealed class Holder
    {
        public int Value { get; private set; }
    }
}
