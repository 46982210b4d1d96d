/*
 * Implements the directory operations of IDirectoryService on top of System.IO, as a single shared
 * instance. Every Try method calls the throwing method of the same name, logs any exception
 * through HandleException, and reports failure through its return value and out exception instead
 * of throwing. Size totals recurse through GetDirectories and GetFiles, and the injected file
 * service measures each file. Failures reported by the file or path service are rethrown so that
 * the Try wrappers catch them. The class keeps no mutable state beyond the two injected services.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.FileManagement;
using SearchOption = Core.Framework.Extension.FileManagement.SearchOption;

namespace Core.Framework.Extension.Implementation.FileManagement
{
	/// <inheritdoc />
	[Export(InstanceKind.SingleInstance, typeof(IDirectoryService))]
	public class DirectoryService : IDirectoryService
	{
		private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(DirectoryService));

		/// <summary>
		/// Used only for per-file sizes in GetSize and GetTotalSize.
		/// </summary>
		private readonly IFileService _fileService;
		/// <summary>
		/// Used for extension stripping and for separator and invalid-character lookups.
		/// </summary>
		private readonly IPathService _pathService;

		/// <summary>
		/// DirectoryService
		/// </summary>
		public DirectoryService(IFileService fileService, IPathService pathService)
		{
			_fileService = fileService;
			_pathService = pathService;
		}

		#region TryExecute methods

		/// <inheritdoc />
		public bool TryDelete(string directoryName)
		{
			// A null name returns false at once, so no exception is created or logged for it; any
			// other name behaves like the two-argument overload.
			return directoryName != null && TryDelete(directoryName, out _);
		}

		/// <inheritdoc />
		public bool TryDelete(string directoryName, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				Delete(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryMove(string sourceDirectoryName, string targetDirectoryName,
			[NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				Move(sourceDirectoryName, targetDirectoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryGetFiles(string directoryName, string[] searchPatterns, [NotNullWhen(true)] out string[]? files,
			[NotNullWhen(false)] out Exception? exception)
		{
			return TryGetFiles(directoryName, SearchOption.TopDirectoryOnly, searchPatterns, out files, out exception);
		}

		/// <inheritdoc />
		public bool TryGetFiles(string directoryName, SearchOption searchOption, string[] searchPatterns,
			[NotNullWhen(true)] out string[]? files, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				files = GetFiles(directoryName, searchOption, searchPatterns);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				files = null;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryGetDirectories(string directoryName, [NotNullWhen(true)] out string[]? directories,
			[NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				directories = GetDirectories(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				directories = null;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool? Exists(string directoryName, out Exception? exception)
		{
			// The exception must be assigned before the return inside the try. On failure the
			// method returns false rather than null, so callers can only tell a failure from a
			// missing directory by a non-null exception.
			exception = null;

			try
			{
				return Exists(directoryName);
			}
			catch (Exception e)
			{
				HandleException(e);

				exception = e;

				return false;
			}
		}

		/// <inheritdoc />
		public bool TryEnsureExists(string directoryName, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				EnsureExists(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryClean(string directoryName, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				Clean(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryClean(string directoryName, string[] exceptNames, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				Clean(directoryName, exceptNames);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryIsEmpty(string directoryName, [NotNullWhen(true)] out bool? isEmpty,
			[NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				isEmpty = IsEmpty(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				isEmpty = default;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryGetDistinctPathsWithoutExtensions(string directoryName, string[] allExtensions,
			[NotNullWhen(true)] out string[]? distinctPaths, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				distinctPaths = GetDistinctPathsWithoutExtensions(directoryName, allExtensions);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				distinctPaths = null;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryGetSize(string directoryName, [NotNullWhen(true)] out long? size,
			[NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				size = GetSize(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				size = default;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryCreate(string directoryName, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				Create(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryHide(string directoryName, [NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				Hide(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryGetTrimmedName(string directoryName, [NotNullWhen(true)] out string? trimmed,
			[NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				trimmed = GetTrimmedName(directoryName);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				trimmed = null;
				return false;
			}

			exception = null;
			return true;
		}

		/// <inheritdoc />
		public bool TryGetTotalSize(IReadOnlyCollection<string> paths, [NotNullWhen(true)] out long? totalSize,
			[NotNullWhen(false)] out Exception? exception)
		{
			try
			{
				totalSize = GetTotalSize(paths);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				exception = ex;
				totalSize = default;
				return false;
			}

			exception = null;
			return true;
		}

		#endregion

		/// <inheritdoc />
		public void Delete(string directoryName)
		{
			// The recursive flag deletes all contents; a directory that does not exist makes
			// Directory.Delete throw.
			Directory.Delete(directoryName, true);
		}

		/// <inheritdoc />
		public void Move(string sourceDirectoryName, string targetDirectoryName)
		{
			Directory.Move(sourceDirectoryName, targetDirectoryName);
		}

		/// <inheritdoc />
		public string[] GetFiles(string directoryName, SearchOption searchOption, params string[] searchPatterns)
		{
			var directory = new DirectoryInfo(directoryName);
			// Maps the framework's own SearchOption enum to the System.IO enum; any value other
			// than AllDirectories becomes TopDirectoryOnly.
			var targetSearchOption = searchOption == SearchOption.AllDirectories
				? System.IO.SearchOption.AllDirectories
				: System.IO.SearchOption.TopDirectoryOnly;

			// With no patterns, "*.*" is used so that every file is listed.
			if (searchPatterns.Length == 0)
			{
				searchPatterns = new[]
								 {
									 "*.*"
								 };
			}

			// Each pattern is enumerated separately and the results are concatenated, so a file
			// that matches two patterns appears twice (patterns "*.txt" and "a*" both return
			// a.txt). Files with the Hidden attribute are left out.
			return searchPatterns.SelectMany(pattern => directory.EnumerateFiles(pattern, targetSearchOption))
				.Where(info => !info.Attributes.ContainsHiddenAttribute()).Select(info => info.FullName)
				.ToArray();
		}

		/// <inheritdoc />
		public string[] GetFiles(string directoryName, params string[] searchPatterns)
		{
			return GetFiles(directoryName, SearchOption.TopDirectoryOnly, searchPatterns);
		}

		/// <inheritdoc />
		public string[] GetDirectories(string directoryName)
		{
			return Directory.GetDirectories(directoryName);
		}

		/// <inheritdoc />
		public bool Exists(string directoryName)
		{
			return Directory.Exists(directoryName);
		}

		/// <inheritdoc />
		public void EnsureExists(string directoryName)
		{
			if (!Exists(directoryName))
			{
				Create(directoryName);
			}
		}

		/// <inheritdoc />
		public bool IsEmpty(string directoryName)
		{
			// Any stops at the first entry, so large directories are not fully enumerated. Files
			// and subdirectories both count, hidden ones included, unlike GetFiles.
			return !Directory.EnumerateFileSystemEntries(directoryName).Any();
		}

		/// <inheritdoc />
		public string[] GetDistinctPathsWithoutExtensions(string directoryName, string[] allExtensions)
		{
			// The extensions are passed to GetFiles as search patterns, so they must be glob forms
			// such as "*.jpg". Results that are equal once the path service strips the extension
			// collapse to one entry, so photo.jpg and photo.png yield a single value.
			return GetFiles(directoryName, SearchOption.TopDirectoryOnly, allExtensions).Select(fileName =>
			                                                                                   {
				                                                                                   if (!_pathService
					                                                                                   .TryGetFileNameWithoutExtension(
						                                                                                   fileName,
						                                                                                   out var result,
						                                                                                   out var exception))
				                                                                                   {
					                                                                                   throw exception;
				                                                                                   }

				                                                                                   return result;
			                                                                                   }).Distinct().ToArray();
		}

		/// <inheritdoc />
		public long GetSize(string location)
		{
			long size = 0;

			// A location that is not an existing directory counts as 0 rather than throwing.
			if (!Exists(location))
			{
				return size;
			}

			foreach (var directory in GetDirectories(location))
			{
				// checked makes an overflow of the long total throw OverflowException instead of
				// wrapping around.
				size = checked(size + GetSize(directory));
			}

			// GetFiles skips hidden files, so they add nothing to the size. GetDirectories does
			// not filter, so hidden subdirectories are still walked.
			foreach (var filePath in GetFiles(location, SearchOption.TopDirectoryOnly, "*.*"))
			{
				if (!_fileService.TryGetSize(filePath, out var fileSize, out var exception))
				{
					throw exception;
				}

				// Relies on the file service supplying a value whenever TryGetSize returns true.
				size = checked(size + fileSize.Value);
			}

			return size;
		}

		/// <inheritdoc />
		public void Clean(string directoryName, params string[] exceptNames)
		{
			var directoryInfo = new DirectoryInfo(directoryName);
			// Lists both files and subdirectories, but only at the top level.
			var fileSystem = directoryInfo.GetFileSystemInfos("*", System.IO.SearchOption.TopDirectoryOnly);
			// Names are compared without case against each entry's Name alone, not its path, so
			// "Logs" also keeps "logs". Duplicate names are harmless.
			var except = new HashSet<string>(exceptNames, StringComparer.OrdinalIgnoreCase);

			foreach (var entry in fileSystem)
			{
				if (except.Contains(entry.Name))
				{
					continue;
				}

				// Subdirectories are deleted with all their contents. The first failure ends the
				// loop, so entries after it are left in place.
				if (entry is DirectoryInfo dirInfo)
				{
					dirInfo.Delete(true);
				}
				else
				{
					entry.Delete();
				}
			}
		}

		/// <inheritdoc />
		public void Create(string directoryName)
		{
			Directory.CreateDirectory(directoryName);
		}

		/// <inheritdoc />
		public void Hide(string directoryName)
		{
			// A null or missing directory is silently ignored.
			if (directoryName == null)
			{
				return;
			}

			var directoryInfo = new DirectoryInfo(directoryName);

			if (!directoryInfo.Exists)
			{
				return;
			}

			// OR-ing keeps the existing attributes and only adds Hidden.
			directoryInfo.Attributes |= FileAttributes.Hidden;
		}

		/// <inheritdoc />
		public string GetTrimmedName(string directoryName)
		{
			// Splits the path into segments and removes invalid path characters from the end of
			// each segment only; characters inside a segment remain. The segments are then joined
			// again with the same separator. A null name throws at Split.
			var directoryNames = directoryName.Split(_pathService.DirectorySeparatorChar)
				.SelectArray(s => s.TrimEnd(_pathService.InvalidPathChars));

			return string.Join(_pathService.DirectorySeparatorChar.ToString(), directoryNames);
		}

		/// <inheritdoc />
		public long GetTotalSize(IReadOnlyCollection<string> paths)
		{
			long totalSize = 0;

			foreach (var path in paths)
			{
				// A path that is an existing directory is summed recursively. Any other path goes
				// to the file service, and a failure there, including a path that is neither a
				// file nor a directory, is rethrown.
				if (Exists(path))
				{
					totalSize = checked(totalSize + GetSize(path));
				}
				else
				{
					if (!_fileService.TryGetSize(path, out var fileSize, out var exception))
					{
						throw exception;
					}

					totalSize = checked(totalSize + fileSize.Value);
				}
			}

			return totalSize;
		}

        /// <summary>
        /// Reached from the two-argument TryClean. It deletes the whole directory and creates a new
        /// empty one in its place, so the directory must already exist, and its attributes are not
        /// carried over.
        /// </summary>
        private static void Clean(string directoryName)
		{
			Directory.Delete(directoryName, true);
			Directory.CreateDirectory(directoryName);
        }

		/// <inheritdoc />
		public void Clean(string directoryName, bool throwOnException, params string[] exceptNames)
		{
			// After the failure is logged it is rethrown with its original stack when
			// throwOnException is true; otherwise it is swallowed.
			try
			{
				Clean(directoryName, exceptNames);
			}
			catch (Exception ex)
			{
				HandleException(ex);

				if (throwOnException)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Failures are logged at Info level only; the out exception or rethrow is left to tell the
		/// caller.
		/// </summary>
		private static void HandleException(Exception exception)
		{
			Logger.Info(exception);
		}
	}
}
