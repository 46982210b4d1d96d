/*
 * Verifies the hash of a stream or of a file, each paired with a root URI and a relative URI.
 */
using System.IO;

namespace miriNex.Setup.FileSystem
{
    public interface IHashingService
    {
        void VerifyHash(Stream stream, string rootUri, string relativeUri);

        void VerifyHash(string targetFile, string rootUri, string relativeUri);
    }
}
