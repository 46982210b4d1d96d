/*
 * Checks the binary serializer, the pooled memory stream manager, and the parser that splits an
 * assembly-qualified type name into type name, assembly and generic parameters. A quote record
 * round-trips both through a byte array and through a stream taken from the shared pool. A table
 * of names shows where the parser draws the split, including inside nested brackets.
 */
using Core.Framework.Extension.Serialization;
using Microsoft.IO;

namespace Core.Framework.Extension.Tests;

public sealed class F26SerializationTests
{
    /// <summary>
    /// The list member checks that collections survive the round trip, not just scalars.
    /// </summary>
    [Serializable]
    public sealed record Quote(string Symbol, decimal Price, List<int> Volumes);

    [Fact]
    public void ObjectsRoundTripTypeNamesParseAndStreamsComeFromThePool()
    {
        var quote = new Quote("EURUSD", 1.0815m, [1, 2]);
        var bytes = BinarySerializer.Instance.Serialize(quote);
        var back = BinarySerializer.Instance.Deserialize<Quote>(bytes);
        // Record equality would compare the List by reference, so the fields are compared directly
        // and the list is compared by contents on the next line.
        Assert.Equal((quote.Symbol, quote.Price), (back.Symbol, back.Price));
        Assert.Equal(quote.Volumes, back.Volumes);

        Assert.True(TypeFullyQualifiedName.TryParse(typeof(int).AssemblyQualifiedName, out var name));
        Assert.Equal("System.Int32", name.TypeName);
        // For int the assembly part is the assembly's full display name, so everything after the
        // first top-level comma, including the version and key parts, is kept as one string.
        Assert.Equal(typeof(int).Assembly.FullName, name.AssemblyFullName);

        using var stream = SharedMemoryStreamManager.Instance.GetStream();
        BinarySerializer.Instance.Serialize(stream, quote);
        // Rewinds so deserialization starts at the beginning of what was just written.
        stream.Position = 0;
        // Shows that the shared manager hands out pooled RecyclableMemoryStream instances.
        Assert.IsType<RecyclableMemoryStream>(stream);
        Assert.Equal(quote.Symbol, ((Quote)BinarySerializer.Instance.Deserialize(stream)).Symbol);
    }

    [Fact]
    public void SerializingNullThrows()
    {
        Assert.Throws<ArgumentNullException>(() => BinarySerializer.Instance.Serialize(null));
    }

    /// <summary>
    /// With no comma the assembly is null, and array brackets stay part of the type name. In the
    /// generic row, the comma inside the double brackets belongs to the argument, so the split
    /// falls at the first comma outside brackets.
    /// </summary>
    [Theory]
    [InlineData("System.Int32,mscorlib", "System.Int32", "mscorlib")]
    [InlineData("System.Int32", "System.Int32", null)]
    [InlineData("System.Int32[]", "System.Int32[]", null)]
    [InlineData("System.Collections.Generic.List`1[[System.Int32, mscorlib]], mscorlib", "System.Collections.Generic.List`1[[System.Int32, mscorlib]]", "mscorlib")]
    public void TypeNamesSplitFromTheirAssembly(string value, string typeName, string assembly)
    {
        Assert.True(TypeFullyQualifiedName.TryParse(value, out var name));
        Assert.Equal((typeName, assembly), (name.TypeName, name.AssemblyFullName));
    }

    [Fact]
    public void GenericParametersAreParsedAndMalformedNamesRejected()
    {
        Assert.True(TypeFullyQualifiedName.TryParse("System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib],[System.String, mscorlib]]", out var name));
        Assert.Equal("System.Collections.Generic.Dictionary`2", name.TypeName);
        // Each bracketed argument is parsed as its own name; here only their type names are
        // compared.
        Assert.Equal(["System.Int32", "System.String"], name.GenericParameters.Select(parameter => parameter.TypeName));
        // An empty type name before the comma and a null input both make TryParse return false
        // rather than throw.
        Assert.False(TypeFullyQualifiedName.TryParse(", mscorlib", out _));
        Assert.False(TypeFullyQualifiedName.TryParse(null, out _));
    }
}
