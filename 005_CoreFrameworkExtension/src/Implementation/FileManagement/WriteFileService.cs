/*
 * Writes a byte array to a file through File.WriteAllBytes, creating or overwriting it.
 */
using System.IO;

namespace Core.Framework.Extension.Implementation.FileManagement
{
    public class WriteFileService : IWriteFileService
    {
        public void WriteAllBytes(string fullFileName, byte[] bytes)
        {
            File.WriteAllBytes(fullFileName, bytes);
        }
    }
}
