/*
 * Launches Windows Explorer through shell execution to open a folder, open a file, or reveal an
 * item selected inside its folder. The path is passed as Explorer's argument. Only the existence
 * checks in the public methods throw; a Win32Exception raised at launch is logged instead of being
 * thrown. ShowInFolder uses Explorer's "/select," argument, and if that launch fails with access
 * denied it retries by opening just the containing directory.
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
	/// <inheritdoc cref="IFileExplorerService"/>
	[Export(InstanceKind.SingleInstance, typeof(IFileExplorerService))]
	public class FileExplorerService : IFileExplorerService
	{
		private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(FileExplorerService));

		/// <summary>
		/// The native Win32 error number compared with NativeErrorCode to trigger the retry without
		/// selection.
		/// </summary>
		private const int AccessIsDeniedErrorCode = 5;

		/// <inheritdoc />
		public void OpenFolder(string folderFullName)
		{
			StartExplorerWithArguments(folderFullName);
		}

		/// <inheritdoc />
		public void ShowInFolder(string fullName)
		{
			if (!File.Exists(fullName) && !Directory.Exists(fullName))
			{
				throw new IOException($"File and directory {fullName} do not exist");
			}

			// For a directory path, FileInfo.Directory is its parent, so a folder is shown
			// selected inside its parent.
			var file = new FileInfo(fullName);

			if (file.Directory == null)
			{
				throw new AggregateException("Directory is null");
			}

			var directoryFullName = file.Directory.FullName;

			// The path is quoted so that spaces or commas in it stay part of one argument.
			var arguments = $"/select,\"{file.FullName}\"";

			OpenFolderWithSelectedFile(arguments, directoryFullName);
		}

		/// <inheritdoc />
		public void OpenInDefaultApplication(string fullName)
		{
			if (!File.Exists(fullName))
			{
				throw new IOException($"File {fullName} does not exist");
			}

			StartExplorerWithArguments(fullName);
		}

		private static void StartExplorerWithArguments(string arguments)
		{
			var processStartInfo = new ProcessStartInfo("explorer.exe", arguments) {UseShellExecute = true};

			try
			{
				// Process.Start may return null under shell execution. Any returned handle is
				// disposed at once, and Explorer is not waited for.
				Process.Start(processStartInfo)?.Dispose();
			}
			catch (Win32Exception ex)
			{
				Logger.Info(ex,
				            $"FileName: {processStartInfo.FileName}, Arguments: {processStartInfo.Arguments}, ErrorCode: {ex.ErrorCode}, NativeErrorCode: {ex.NativeErrorCode}");

				Logger.Error("XT-10084");
			}
		}

		private static void OpenFolderWithSelectedFile(string arguments, string directoryFullName)
		{
			var processStartInfo = new ProcessStartInfo("explorer.exe", arguments) { UseShellExecute = true };

			try
			{
				Process.Start(processStartInfo)?.Dispose();
			}
			catch (Win32Exception ex)
			{
				Logger.Info(ex,
				            $"FileName: {processStartInfo.FileName}, Arguments: {processStartInfo.Arguments}, ErrorCode: {ex.ErrorCode}, NativeErrorCode: {ex.NativeErrorCode}");

				if (ex.NativeErrorCode == AccessIsDeniedErrorCode)
				{
					Logger.Info("Try open folder without selecting file");

					try
					{
						// Reuses the same start info and replaces "/select,..." with the bare
						// directory path.
						processStartInfo.Arguments = directoryFullName;
						Process.Start(processStartInfo)?.Dispose();
						return;
					}
					catch (Exception retryException)
					{
						Logger.Info(retryException);
						Logger.Error("XT-10084 open folder without selecting file");
						return;
					}
				}

				Logger.Error("XT-10084");
			}
		}
	}
}
