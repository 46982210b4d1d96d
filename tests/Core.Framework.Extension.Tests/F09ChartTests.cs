/*
 * Pins the ARGB bytes of the chart palette colours. It also checks that each chart enum numbers
 * its members 0, 1, 2 and so on in field order. Each member must carry a ProtoEnumAttribute whose
 * Name equals the member's own name. Renaming or reordering a member then fails here instead of
 * silently changing what gets serialized.
 */
using System.Reflection;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;
using Core.Framework.Extension.Chart;

namespace Core.Framework.Extension.Tests;

public class F09ChartTests
{
    [Fact]
    public void PaletteColoursHoldTheirValues()
    {
        static string Argb(Color color) => $"{color.A},{color.R},{color.G},{color.B}";

        Assert.Equal("255,0,134,174", Argb(Colors.Azure));
        Assert.Equal("255,142,142,147", Argb(Colors.Gray));
        Assert.Equal("255,100,149,237", Argb(Colors.CornflowerBlue));
        // The transparent colours keep their RGB channels and differ from opaque ones only in
        // alpha 0.
        Assert.Equal("0,255,255,255", Argb(Colors.TransparentWhite));
        Assert.Equal("0,0,0,0", Argb(Colors.TransparentBlack));
    }

    [Theory]
    [InlineData(typeof(Dock))]
    [InlineData(typeof(FontStyle))]
    [InlineData(typeof(FontWeight))]
    [InlineData(typeof(LineStackingStrategy))]
    [InlineData(typeof(TextTrimming))]
    [InlineData(typeof(TextWrapping))]
    public void ChartEnumsAreNumberedInOrderAndNamedAsTheyAreSerialized(Type enumType)
    {
        var fields = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);

        // The values, taken in the order GetFields returns them, must be exactly 0 to Length - 1;
        // a three-member enum must give 0, 1, 2 with no gap or repeat.
        Assert.Equal(Enumerable.Range(0, fields.Length), fields.Select(field => (int)field.GetValue(null)!));
        Assert.All(fields, field => Assert.Equal(field.Name, field.GetCustomAttribute<ProtoEnumAttribute>()!.Name));
    }
}
