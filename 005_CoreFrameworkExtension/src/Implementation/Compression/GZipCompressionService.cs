/*
 * Compresses and decompresses whole byte arrays in memory with the framework GZipStream, and wraps
 * caller streams in SharpZipLib GZip streams for streaming use; both pairs read and write the GZip
 * format.
 */
namespace Core.Framework.Extension.Implementation.Compression
{
    using System.IO;
    using System.IO.Compression;

    using Core.Autofac.Extension;
    using Core.Framework.Extension.Compression;

    using ICSharpCode.SharpZipLib.GZip;

    [Export(typeof(IGZipCompressionService))]
    public class GZipCompressionService : IGZipCompressionService
    {
        public byte[] Decompress(byte[] bytes)
        {
            using var memoryStream = new MemoryStream(bytes, false);
            using var decompressionStream = new GZipStream(memoryStream, CompressionMode.Decompress);
            using var resultStream = new MemoryStream();

            decompressionStream.CopyTo(resultStream);

            return resultStream.ToArray();
        }

        public byte[] Compress(byte[] bytes)
        {
            using var memoryStream = new MemoryStream();
            // The compression stream is closed in its own block before ToArray so its last block
            // and GZip footer reach memoryStream; ToArray still works after that closes
            // memoryStream.
            using (var compressionStream = new GZipStream(memoryStream, CompressionMode.Compress))
            {
                using var sourceStream = new MemoryStream(bytes, false);
                sourceStream.CopyTo(compressionStream);
            }

            return memoryStream.ToArray();
        }

        public Stream CreateGZip(Stream stream, bool isStreamOwner = false)
        {
            // With IsStreamOwner false, disposing the wrapper leaves the caller's stream open, so
            // the caller keeps ownership.
            return new GZipOutputStream(stream) { IsStreamOwner = isStreamOwner };
        }

        public Stream OpenReadGZip(Stream stream, bool isStreamOwner = false)
        {
            return new GZipInputStream(stream) { IsStreamOwner = isStreamOwner };
        }
    }
}
