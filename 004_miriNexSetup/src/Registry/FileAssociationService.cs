/*
 * Registers or removes a file association by combining a ProgId section and an extension section
 * from the provider. Registration fills in the ProgId's open command and icon, makes the ProgId
 * the extension's default and lists it under OpenWithProgIds, writing the ProgId before the
 * extension. Removal unlists the ProgId and then deletes its key. Both report failure through a
 * false result and the caught exception, and both notify the shell afterwards whether they
 * succeeded or not.
 */
using miriNex.Setup.Shell;
using Core.Framework.Extension.FileAssociation;
using System;
using System.Diagnostics.CodeAnalysis;

namespace miriNex.Setup.Registry
{
    public class FileAssociationService : IFileAssociationService
    {
        private readonly IFileAssociationProvider _provider;
        private readonly IShellMethods _shellMethods;

        public FileAssociationService(IFileAssociationProvider provider, IShellMethods shellMethods)
        {
            _provider = provider;
            _shellMethods = shellMethods;
        }

        public bool TryRegister(FileAssociationArgs args, [NotNullWhen(false)] out Exception exception)
        {
            exception = null;

            try
            {
                var progId = _provider.ResolveProgId(args.ProgId);
                progId.OpenCommand = args.OpenCommand;
                progId.DefaultIcon = args.DefaultIconPath;

                var fileAssociation = _provider.ResolveFileAssociation(args.Extension);
                fileAssociation.DefaultProgId = progId;

                // The set would ignore a duplicate anyway; the check avoids queuing a name that is
                // already listed.
                if (!fileAssociation.ContainsOpenWith(progId))
                {
                    fileAssociation.AddOpenWith(progId);
                }

                // If the ProgId write throws, the extension is not touched, so it is never pointed
                // at a key that failed to write.
                progId.Write();
                fileAssociation.Write();

                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so the shell refreshes whatever was changed
                // before an error.
                _shellMethods.NotifyAssociationsChanged();
            }
        }

        public bool TryRemove(string progId, string extension, [NotNullWhen(false)] out Exception exception)
        {
            exception = null;

            try
            {
                var progIdSection = _provider.ResolveProgId(progId);

                var fileAssociation = _provider.ResolveFileAssociation(extension);
                fileAssociation.RemoveOpenWith(progIdSection);

                // The extension is updated before the ProgId key is deleted, so if this write
                // throws, the ProgId key stays.
                fileAssociation.Write();

                progIdSection.Remove();

                return true;
            }
            catch (Exception ex)
            {
                exception = ex;

                return false;
            }
            finally
            {
                _shellMethods.NotifyAssociationsChanged();
            }
        }
    }
}
