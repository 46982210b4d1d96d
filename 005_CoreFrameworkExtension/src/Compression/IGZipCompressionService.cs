/*
 * GZip compression either of whole byte arrays or by wrapping a stream, where isStreamOwner, false
 * by default, tells the wrapper whether it owns the passed stream.
 */
using System.IO;

namespace Core.Framework.Extension.Compression
{
    public interface IGZipCompressionService
    {
        byte[] Decompress(byte[] bytes);

        byte[] Compress(byte[] bytes);

        Stream CreateGZip(Stream stream, bool isStreamOwner = false);

        Stream OpenReadGZip(Stream stream, bool isStreamOwner = false);
    }
}
