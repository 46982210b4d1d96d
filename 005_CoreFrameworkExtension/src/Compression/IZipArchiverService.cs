/*
 * Declares one operation that turns zipped bytes into unzipped bytes through an inflater.
 */
namespace Core.Framework.Extension.Compression
{
    public interface IZipArchiverService
    {
        byte[] UnzipBytesViaInflater(byte[] zippedBytes);
    }
}
