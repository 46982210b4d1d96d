/*
 * Wraps a FileStream behind IFileStreamWrapper and exposes it as a plain Stream. Flushes and
 * disposal go to the same instance. The wrapper owns the stream, so disposing the wrapper closes
 * the file.
 */
using System.IO;

namespace miriNex.Setup.FileSystem
{
    internal class FileStreamWrapper : IFileStreamWrapper
    {
        #region Fields

        private readonly FileStream _fileStream;

        #endregion

        #region Construction

        public FileStreamWrapper(FileStream fileStream)
        {
            _fileStream = fileStream;
        }

        #endregion

        #region IFileStreamWrapper Members

        #region Properties

        public Stream Stream => _fileStream;

        #endregion

        #region Methods

        /// <summary>
        /// With flushToDisk true, FileStream.Flush(true) also pushes operating-system buffers to
        /// the device, not only the stream's own buffer.
        /// </summary>
        public void Flush(bool flushToDisk = false)
        {
            _fileStream.Flush(flushToDisk);
        }

        public void Dispose()
        {
            _fileStream.Dispose();
        }

        #endregion

        #endregion
    }
}
