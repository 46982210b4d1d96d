/*
 * Writes the hash that HashingService.ComputeFileHash computes for a file into a text file beside
 * it, named after the file with ".sha1" appended.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;

namespace miriNex.Setup.Tools
{
    public static class HashFileCreator
    {
        public const string HashFileExtension = ".sha1";

        /// <summary>
        /// Example: "C:\out\pkg.7z" gets "C:\out\pkg.7z.sha1". An existing hash file is deleted and
        /// replaced. Encoding.UTF8 writes a byte-order mark before the hash text.
        /// </summary>
        public static void Create(string packedFilePath)
        {
            var hashFileName = Path.GetFileName(packedFilePath) + HashFileExtension;
            var hash = HashingService.ComputeFileHash(packedFilePath);

            var hashFilePath = Path.Combine(Path.GetDirectoryName(packedFilePath), hashFileName);

            Logger.Info($"Writing hash \"{hash}\" into {hashFileName}");

            if (File.Exists(hashFilePath))
            {
                File.Delete(hashFilePath);
            }

            File.WriteAllText(hashFilePath, hash, Encoding.UTF8);
        }

        static readonly Core.Framework.Extension.Application.Instrumentation.Log.ILogger Logger = Core.Framework.Extension.Application.Instrumentation.Log.LoggerFactory.GetClassLogger("HashFileCreator");
    }
}
