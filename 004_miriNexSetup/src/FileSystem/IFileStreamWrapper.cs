/*
 * Owns a disposable stream and offers a flush that can optionally go through to disk.
 */
using System;
using System.IO;

namespace miriNex.Setup.FileSystem
{
    public interface IFileStreamWrapper : IDisposable
    {
        Stream Stream { get; }

        void Flush(bool flushToDisk = false);
    }
}
