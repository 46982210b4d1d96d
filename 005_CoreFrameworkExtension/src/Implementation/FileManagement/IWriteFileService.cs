/*
 * Writes a byte array to a file at its full name.
 */
namespace Core.Framework.Extension.Implementation.FileManagement
{
    public interface IWriteFileService
    {
        void WriteAllBytes(string fullFileName, byte[] bytes);
    }
}
