/*
 * Creates a Windows shortcut file in one call from a target path plus optional arguments,
 * description, icon and working directory set as properties. SafeSave checks the two paths, fills
 * a shell link object with only the properties that are set, and saves it to FilePath. Missing
 * paths throw, but failures while building or saving the link are only logged.
 */
using miriNex.Setup.Diagnostic;
using System;

namespace miriNex.Setup.Shell
{
    public class ShellLinkBuilder
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(ShellLinkBuilder));

        public ShellLinkBuilder(string filePath, string targetPath, string targetArguments = null)
        {
            FilePath = filePath;
            TargetPath = targetPath;
            TargetArguments = targetArguments;
        }

        public string FilePath { get; }

        public string TargetPath { get; }

        public string TargetArguments { get; set; }

        public string Description { get; set; }

        public string IconLocation { get; set; }

        public string WorkingDirectory { get; set; }

        public void SafeSave()
        {
            // Null, empty or whitespace-only paths are rejected before any shell object is
            // created, and these exceptions are not caught below.
            if (string.IsNullOrWhiteSpace(FilePath))
            {
                throw new InvalidOperationException();
            }

            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                throw new InvalidOperationException();
            }

            Logger.Info($"Trying to create link {FilePath} with Target {TargetPath}");

            try
            {
                var link = (IShellLinkW)new ShellLink();

                link.SetPath(TargetPath);

                // Unset optional properties are skipped, which leaves the shell link's own
                // defaults in place.
                if (TargetArguments != null)
                {
                    link.SetArguments(TargetArguments);
                }

                if (Description != null)
                {
                    link.SetDescription(Description);
                }

                if (IconLocation != null)
                {
                    // The icon is taken from index 0 of the given file.
                    link.SetIconLocation(IconLocation, 0);
                }

                if (WorkingDirectory != null)
                {
                    link.SetWorkingDirectory(WorkingDirectory);
                }

                link.Save(FilePath, false);
                Logger.Info($"link {FilePath} successfully created");
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so the caller does not learn whether the shortcut was
                // written.
                Logger.Error(ex);
            }
        }
    }
}
