/*
 * Directory operations offered in two styles. The older members throw or return plain values, are
 * marked Obsolete and hidden from editor completion, and each names its Try replacement. The newer
 * members return a bool and pass failure out as an exception. The NotNullWhen attributes tell the
 * compiler that the exception is non-null when a call returns false and that any result output is
 * non-null when it returns true. Exists with an exception output is the one replacement that
 * returns a nullable bool instead of following that pattern.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Core.Framework.Extension.FileManagement
{
    public interface IDirectoryService
    {
        /// <summary>
        /// The obsolete members below stay callable but are hidden by EditorBrowsableState.Never,
        /// and callers compiling against them get warnings naming the Try replacement.
        /// </summary>
        [Obsolete("Use TryDelete instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Delete(string directoryName);

        [Obsolete("Use TryMove instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Move(string sourceDirectoryName, string targetDirectoryName);

        [Obsolete("Use TryGetFiles instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string[] GetFiles(string directoryName, params string[] searchPatterns);

        [Obsolete("Use TryGetFiles instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string[] GetFiles(string directoryName, SearchOption searchOption, params string[] searchPatterns);

        [Obsolete("Use TryGetDirectories instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string[] GetDirectories(string directoryName);

        [Obsolete("Use Exists with exception instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool Exists(string directoryName);

        [Obsolete("Use TryEnsureExists instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void EnsureExists(string directoryName);

        [Obsolete("Use TryIsEmpty instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsEmpty(string directoryName);

        [Obsolete("Use TryGetDistinctPathsWithoutExtensions instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string[] GetDistinctPathsWithoutExtensions(string directoryName, params string[] allExtensions);

        [Obsolete("Use TryGetSize instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        long GetSize(string location);

        [Obsolete("Use TryClean instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Clean(string directoryName, params string[] exceptNames);

        [Obsolete("Use TryCreate instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Create(string directoryName);

        [Obsolete("Use TryHide instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Hide(string directoryName);

        [Obsolete("Use TryGetTrimmedName instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string GetTrimmedName(string directoryName);

        [Obsolete("Use TryGetTotalSize instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        long GetTotalSize(IReadOnlyCollection<string> paths);

        /// <summary>
        /// Only this TryDelete overload reports success alone, leaving the caller no exception to
        /// inspect.
        /// </summary>
        bool TryDelete(string directoryName);

        bool TryDelete(string directoryName, [NotNullWhen(false)] out Exception? exception);

        bool TryMove(string sourceDirectoryName, string targetDirectoryName,
            [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// Unlike the obsolete GetFiles, searchPatterns is a plain array here rather than params,
        /// so callers must build the array explicitly.
        /// </summary>
        bool TryGetFiles(
            string directoryName,
            string[] searchPatterns,
            [NotNullWhen(true)] out string[]? files,
            [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// SearchOption selects TopDirectoryOnly or AllDirectories, while the other overload takes
        /// no SearchOption.
        /// </summary>
        bool TryGetFiles(
            string directoryName,
            SearchOption searchOption,
            string[] searchPatterns,
            [NotNullWhen(true)] out string[]? files,
            [NotNullWhen(false)] out Exception? exception);

        bool TryGetDirectories(
            string directoryName,
            [NotNullWhen(true)] out string[]? directories,
            [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// Returns a three-state result with no NotNullWhen link, so callers must check both the
        /// bool? and the exception themselves.
        /// </summary>
        bool? Exists(string directoryName, out Exception? exception);

        bool TryEnsureExists(string directoryName, [NotNullWhen(false)] out Exception? exception);

        bool TryClean(string directoryName, [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// This overload adds exceptNames, which the other TryClean does not take.
        /// </summary>
        bool TryClean(string directoryName, string[] exceptNames, [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// isEmpty is a bool?, yet NotNullWhen(true) promises a value whenever the call returns
        /// true.
        /// </summary>
        bool TryIsEmpty(
            string directoryName,
            [NotNullWhen(true)] out bool? isEmpty,
            [NotNullWhen(false)] out Exception? exception);

        bool TryGetDistinctPathsWithoutExtensions(
            string directoryName,
            string[] allExtensions,
            [NotNullWhen(true)] out string[]? distinctPaths,
            [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// size, like totalSize below, is a nullable long that is non-null on a true return.
        /// </summary>
        bool TryGetSize(
            string directoryName,
            [NotNullWhen(true)] out long? size,
            [NotNullWhen(false)] out Exception? exception);

        bool TryCreate(string directoryName, [NotNullWhen(false)] out Exception? exception);

        bool TryHide(string directoryName, [NotNullWhen(false)] out Exception? exception);

        bool TryGetTrimmedName(string directoryName, [NotNullWhen(true)] out string? trimmed,
            [NotNullWhen(false)] out Exception? exception);

        /// <summary>
        /// Takes a whole collection of paths at once, unlike TryGetSize, which takes a single
        /// directory name.
        /// </summary>
        bool TryGetTotalSize(
            IReadOnlyCollection<string> paths,
            [NotNullWhen(true)] out long? totalSize,
            [NotNullWhen(false)] out Exception? exception);
    }
}
