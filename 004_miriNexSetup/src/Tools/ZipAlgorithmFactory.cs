/*
 * Hands out new ZipAlgorithm instances that share the injected file system, path and process
 * services.
 */
using miriNex.Setup.FileSystem;
using Core.Framework.Extension.FileManagement;

namespace miriNex.Setup.Tools
{
    public class ZipAlgorithmFactory : IZipAlgorithmFactory
    {
        private readonly ISetupFileSystemService _fileSystemService;
        private readonly IPathService _pathService;
        private readonly ISetupExternalProcessFactory _externalProcessFactory;

        public ZipAlgorithmFactory(ISetupFileSystemService fileSystemService, IPathService pathService, ISetupExternalProcessFactory externalProcessFactory)
        {
            _pathService = pathService;
            _fileSystemService = fileSystemService;
            _externalProcessFactory = externalProcessFactory;
        }

        /// <summary>
        /// Each instance gets its own temp tool folder and lock. The factory keeps no reference, so
        /// the caller has to dispose the instance to delete that folder.
        /// </summary>
        public IZipAlgorithm Create()
        {
            return new ZipAlgorithm(_fileSystemService, _pathService, _externalProcessFactory);
        }
    }
}
