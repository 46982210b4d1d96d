/*
 * Disposable archive codec that extracts an archive to a folder or packs listed files or a
 * folder's content, each call returning an int. A factory makes new instances.
 */
using System;

namespace miriNex.Setup.Tools
{
    public interface IZipAlgorithm : IDisposable
    {
        int Decode(string archiveFilePath, string outputDirectory);

        int Encode(string archiveFilePath, params string[] inputFiles);

        int EncodeDirectoryContent(string archiveFilePath, string directoryPath);
    }

    public interface IZipAlgorithmFactory
    {
        IZipAlgorithm Create();
    }
}
