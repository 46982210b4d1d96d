/*
 * Launches Windows Explorer through the shell to open a folder, open a file with its associated
 * program, or reveal an item with it selected. ShowInFolder and OpenInDefaultApplication throw
 * IOException for missing paths, then each public method passes an argument string to one of two
 * private launchers. A Win32Exception from launching is logged, not rethrown. When selecting an
 * item fails with native error 5, the launcher retries by opening only the containing directory.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.FileManagement;

namespace Core.Framework.Extension.Implementation.FileManagement
{
	/// <summary>
	/// Transient registration gives a new instance per resolution; the only state is the static
	/// logger.
	/// </summary>
	[Export(InstanceKind.Transient, typeof(IFolderExplorerService))]
	public class FolderExplorerService : IFolderExplorerService
	{
		private static readonly ILogger Logger = LoggerFactory.GetClassLogger("FolderExplorerService");

		public void OpenFolder(string folderFullName)
		{
			// No existence check is made, so the path goes straight to Explorer.
			StartExplorerWithArguments(arguments: folderFullName);
		}

		public void ShowInFolder(string fullName)
		{
			if (!File.Exists(path: fullName) &&
				!Directory.Exists(path: fullName))
				throw new IOException(message: "File and directory " + fullName + " do not exist");
			{
				// FileInfo also accepts a directory path; its Directory is then the parent, so a
				// folder is shown selected inside its parent.
				var info = new FileInfo(fileName: fullName);

				if (info.Directory == null)
					throw new AggregateException(message: "Directory is null");

				var directoryFullName = info.Directory.FullName;

				// Quoting keeps a path with spaces as one argument, e.g. /select,"C:\a b\c.txt".
				OpenFolderWithSelectedFile(arguments: "/select,\"" + info.FullName + "\"", directoryFullName: directoryFullName);
			}
		}

		public void OpenInDefaultApplication(string fullName)
		{
			if (!File.Exists(path: fullName))
				throw new IOException(message: "File " + fullName + " does not exist");

			StartExplorerWithArguments(arguments: fullName);
		}

		private static void StartExplorerWithArguments(string arguments)
		{
			var processStartInfo = new ProcessStartInfo(fileName: "explorer.exe", arguments: arguments)
			{
				UseShellExecute = true
			};
			try
			{
				// Disposing only releases the returned process handle; it does not end the
				// launched process.
				Process.Start(startInfo: processStartInfo)?.Dispose();
			}
			catch (Win32Exception exc)
			{
				Logger.Info(exception: exc, message: string.Format("FileName: {0}, Arguments: {1}, ErrorCode: {2}, NativeErrorCode: {3}",
					processStartInfo.FileName, processStartInfo.Arguments, exc.ErrorCode, exc.NativeErrorCode));
				Logger.Error(messageId: "XT-10084");
			}
        }

        private const int AccessIsDeniedErrorCode = 5;

        private static void OpenFolderWithSelectedFile(string arguments, string directoryFullName)
        {
            var processStartInfo = new ProcessStartInfo(fileName: "explorer.exe", arguments: arguments)
			{
				UseShellExecute = true
			};
            try
            {
                Process.Start(startInfo: processStartInfo)?.Dispose();
            }
            catch (Win32Exception exc)
            {
                Logger.Info(exception: exc, message: string.Format("FileName: {0}, Arguments: {1}, ErrorCode: {2}, NativeErrorCode: {3}",
                    processStartInfo.FileName, processStartInfo.Arguments, exc.ErrorCode, exc.NativeErrorCode));
                if (exc.NativeErrorCode == AccessIsDeniedErrorCode)
                {
                    Logger.Info(message: "Try open folder without selecting file");
                    try
                    {
                        // The same start info is reused with only the directory as argument, so
                        // the fallback opens the folder without selecting anything.
                        processStartInfo.Arguments = directoryFullName;
                        Process.Start(startInfo: processStartInfo)?.Dispose();
                    }
                    catch (Exception exception)
                    {
                        Logger.Info(exception, message: null);
                        Logger.Error(messageId: "XT-10084 open folder without selecting file");
                    }
                }
                else
                {
					Logger.Error(messageId: "XT-10084");
				}
            }
        }
	}
}
