/*
 * Returns the byte buffer behind a given MemoryStream.
 */
using System.IO;

namespace Core.Framework.Extension.FileManagement
{
    public interface IMemoryStreamService
    {
        byte[] GetBuffer(MemoryStream memoryStream);
    }
}
