/*
 * Builds a file association for the algo extension from the given options and hands it to the
 * injected IFileAssociationService. The ProgId and the open command are formatted from the
 * options. Any failure, whether from building the arguments or from the registration itself, is
 * logged and not passed back to the caller.
 */
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using Core.Framework.Extension.FileAssociation;
using System;

namespace miriNex.Setup.Registry
{
    public class AlgoFileAssociationService : IAlgoFileAssociationService
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(AlgoFileAssociationService));

        /// <summary>
        /// The executable path is quoted so that spaces in it survive, and the shell puts the
        /// opened file's path in place of %1.
        /// </summary>
        public const string OpenCommandFormat = "\"{0}\" /InstallAlgo=\"%1\"";

        /// <summary>
        /// The application name comes first and the broker second, so App and Broker give
        /// Algo.App.Broker.
        /// </summary>
        private const string ProgIdFormat = "Algo.{0}.{1}";

        private readonly IFileAssociationService _fileAssociationService;

        public AlgoFileAssociationService(IFileAssociationService fileAssociationService)
        {
            _fileAssociationService = fileAssociationService;
        }

        public void Register(AlgoFileAssociationOptions options)
        {
            try
            {
                var args = new FileAssociationArgs(SetupFileSystemConstants.AlgoExtension, string.Format(ProgIdFormat, options.ImmutableApplicationName, options.ImmutableSimplifiedBrokerName), string.Format(OpenCommandFormat, options.ExecutablePath))
                {
                    DefaultIconPath = options.AlgoIconPath
                };

                if (!_fileAssociationService.TryRegister(args, out var ex))
                {
                    // Rethrown so that the catch below logs registration failures the same way as
                    // errors from building the arguments.
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
