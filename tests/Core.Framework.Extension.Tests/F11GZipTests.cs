/*
 * Round-trips 3600 bytes of repeated UTF-8 text (18 characters times 200) through GZip, first as
 * byte arrays and then as streams. The stream written with CreateGZip can also be unpacked by the
 * array-based Decompress. This shows that both paths produce the same format.
 */
using System.Text;
using Core.Framework.Extension.Implementation.Compression;

namespace Core.Framework.Extension.Tests;

public class F11GZipTests
{
    [Fact]
    public void BytesAndStreamsRoundTripThroughGZip()
    {
        var service = new GZipCompressionService();
        var bytes = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("compressible text ", 200)));

        var compressed = service.Compress(bytes);
        Assert.True(compressed.Length < bytes.Length);
        Assert.Equal(bytes, service.Decompress(compressed));

        using var stream = new MemoryStream();
        using (var zip = service.CreateGZip(stream))
        {
            // The GZip writer must be disposed before the stream is read, so that its remaining
            // compressed data is written out.
            zip.Write(bytes);
        }

        // The MemoryStream is still readable, so disposing the GZip writer did not close the
        // stream underneath.
        Assert.True(stream.CanRead);
        stream.Position = 0;
        using var read = new MemoryStream();
        using (var unzip = service.OpenReadGZip(stream))
        {
            unzip.CopyTo(read);
        }

        Assert.Equal(bytes, read.ToArray());
        Assert.Equal(bytes, service.Decompress(stream.ToArray()));
    }
}
