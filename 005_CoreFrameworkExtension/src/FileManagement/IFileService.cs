/*
 * Declares a file-system abstraction with two generations of members. The older members return
 * values directly, and their signatures offer no way to report failure other than throwing. The
 * newer Try members return a bool and hand any failure back through an out Exception. Each older
 * member is marked Obsolete and names its Try replacement, so existing callers still compile but
 * get a warning. Nullable flow annotations on the Try members tell the compiler which out value is
 * non-null for each result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace Core.Framework.Extension.FileManagement
{
    public interface IFileService
    {
        /// <summary>
        /// Obsolete without the error flag makes the compiler warn rather than fail, so callers
        /// keep building. EditorBrowsableState.Never keeps the member out of completion lists.
        /// Every member from here down to GetSize carries this same pair of attributes.
        /// </summary>
        [Obsolete("Use TryGetModifiedDateUtc instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        DateTime GetModifiedDateUtc(string fileName);
        [Obsolete("Use TryCreate instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        Stream Create(string fileName);
        [Obsolete("Use TryGetUniqueName instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string GetUniqueName(string newPath);
        /// <summary>
        /// The two WriteExclusive overloads, one for bytes and one for text with an encoding, move
        /// to two differently named replacements: TryWriteBytesExclusive and TryWriteTextExclusive.
        /// </summary>
        [Obsolete("Use TryWriteBytesExclusive instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void WriteExclusive(string fileName, byte[] bytes);
        [Obsolete("Use TryReadAllBytes instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        byte[] ReadAllBytes(string fileName);
        [Obsolete("Use TryReadAllBytesExclusive instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        byte[] ReadAllBytesExclusive(string fileName);
        [Obsolete("Use TryOpenRead instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        Stream OpenRead(string fileName);
        [Obsolete("Use TryOpenReadWithShare instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        Stream OpenReadWithShare(string fileName);
        /// <summary>
        /// Both ReadAllText overloads point to the single name TryReadAllText, which keeps the same
        /// split between the overload with an encoding and the one without.
        /// </summary>
        [Obsolete("Use TryReadAllText instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string ReadAllText(string fileName);
        [Obsolete("Use TryReadAllText instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string ReadAllText(string fileName, Encoding encoding);
        /// <summary>
        /// The obsolete exclusive text read exists only with an encoding, while
        /// TryReadAllTextExclusive adds an overload without one.
        /// </summary>
        [Obsolete("Use TryReadAllTextExclusive instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string ReadAllTextExclusive(string fileName, Encoding encoding);
        [Obsolete("Use TryWriteTextExclusive instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void WriteExclusive(string fileName, string content, Encoding encoding);
        [Obsolete("Use TryWrite instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Write(string fileName, string content, Encoding encoding);
        [Obsolete("Use TryReadLines instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        IEnumerable<string> ReadLines(string fileName);
        [Obsolete("Use TryReadLines instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        IEnumerable<string> ReadLines(string fileName, Encoding encoding);
        [Obsolete("Use TrySetModifiedDate instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetModifiedDate(string fileName, DateTime dateTime);
        [Obsolete("Use TryGetEncodedName instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string GetEncodedName(string fileName);
        [Obsolete("Use TryHide instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Hide(string fileName);
        [Obsolete("Use TryGetSize instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        long GetSize(string fileName);

        /// <summary>
        /// These two TryDelete overloads report only success or failure. The overloads further down
        /// that take an out Exception also return the cause. The collection form returns a single
        /// bool for all names, so a false result does not say which file failed.
        /// </summary>
        bool TryDelete(string fileName);
        bool TryDelete(IReadOnlyCollection<string> fileNames);
        /// <summary>
        /// For members that only act, NotNullWhen(false) on exception lets nullable analysis treat
        /// it as non-null after a false result. A caller can then read it inside the failure branch
        /// without a null check.
        /// </summary>
        bool TryWrite(string fileName, byte[] content, [NotNullWhen(false)] out Exception? exception);
        bool TryWrite(string fileName, Stream stream, [NotNullWhen(false)] out Exception? exception);
        bool TryWrite(string fileName, string content, [NotNullWhen(false)] out Exception? exception);
        bool TryWrite(string fileName, string content, Encoding encoding, [NotNullWhen(false)] out Exception? exception);
        bool TryAppendText(string fileName, string content, [NotNullWhen(false)] out Exception? exception);
        bool TryDelete(string fileName, [NotNullWhen(false)] out Exception? exception);
        bool TryDelete(IReadOnlyCollection<string> fileNames, [NotNullWhen(false)] out Exception? exception);
        bool TryMove(string sourceFileName, string targetFileName, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// Only this overload and the first TryCopy take overwrite explicitly; the shorter TryMove
        /// and TryCopy overloads leave that choice to the implementation.
        /// </summary>
        bool TryMove(string sourceFileName, string targetFileName, bool overwrite, [NotNullWhen(false)] out Exception? exception);
        bool TryCopy(string sourceFileName, string targetFileName, bool overwrite, [NotNullWhen(false)] out Exception? exception);
        bool TryCopy(string sourceFileName, string targetFileName, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// For members that produce a value, the value carries NotNullWhen(true) and the exception
        /// carries NotNullWhen(false), so each branch of the result has an out value the compiler
        /// knows is non-null. Results of value types such as DateTime? and long? still need .Value
        /// to unwrap.
        /// </summary>
        bool TryGetModifiedDate(string fileName, [NotNullWhen(true)] out DateTime? modifiedDate, [NotNullWhen(false)] out Exception? exception);
        bool TryGetModifiedDateUtc(string fileName, [NotNullWhen(true)] out DateTime? modifiedDateUtc, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// The returned Stream is IDisposable, and nothing in this interface takes it back, so the
        /// caller holding it is the one placed to dispose it. The same applies to TryOpenRead and
        /// TryOpenReadWithShare.
        /// </summary>
        bool TryCreate(string fileName, [NotNullWhen(true)] out Stream? stream, [NotNullWhen(false)] out Exception? exception);
        bool TryGetUniqueName(string newPath, [NotNullWhen(true)] out string? uniqueName, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// Unlike the Try members, Exists returns a nullable bool and its exception carries no
        /// NotNullWhen annotation. Nullable analysis therefore infers nothing about either out
        /// value, and callers check the result and the exception themselves.
        /// </summary>
        bool? Exists(string fileName, out Exception? exception);
        bool TryWriteBytesExclusive(string fileName, byte[] bytes, [NotNullWhen(false)] out Exception? exception);
        bool TryReadAllBytes(string fileName, [NotNullWhen(true)] out byte[]? bytes, [NotNullWhen(false)] out Exception? exception);
        bool TryReadAllBytesExclusive(string fileName, [NotNullWhen(true)] out byte[]? bytes, [NotNullWhen(false)] out Exception? exception);
        bool TryOpenRead(string fileName, [NotNullWhen(true)] out Stream? stream, [NotNullWhen(false)] out Exception? exception);
        bool TryOpenReadWithShare(string fileName, [NotNullWhen(true)] out Stream? stream, [NotNullWhen(false)] out Exception? exception);
        bool TryReadAllText(string fileName, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception);
        bool TryReadAllText(string fileName, Encoding encoding, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception);
        bool TryReadAllTextExclusive(string fileName, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception);
        bool TryReadAllTextExclusive(string fileName, Encoding encoding, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception);
        bool TryWriteTextExclusive(string fileName, string content, [NotNullWhen(false)] out Exception? exception);
        bool TryWriteTextExclusive(string fileName, string content, Encoding encoding, [NotNullWhen(false)] out Exception? exception);
        bool TryReadLines(string fileName, [NotNullWhen(true)] out IEnumerable<string>? lines, [NotNullWhen(false)] out Exception? exception);
        bool TryReadLines(string fileName, Encoding encoding, [NotNullWhen(true)] out IEnumerable<string>? lines, [NotNullWhen(false)] out Exception? exception);
        bool TrySetModifiedDate(string fileName, DateTime dateTime, [NotNullWhen(false)] out Exception? exception);
        bool TryGetEncodedName(string fileName, [NotNullWhen(true)] out string? encodedName, [NotNullWhen(false)] out Exception? exception);
        bool TryHide(string fileName, [NotNullWhen(false)] out Exception? exception);
        bool TryGetSize(string fileName, [NotNullWhen(true)] out long? size, [NotNullWhen(false)] out Exception? exception);
        /// <summary>
        /// TryDelete, TryMove, TryCopy, TryAppendText, TryGetModifiedDate and TryGetInfo have no
        /// obsolete counterpart above.
        /// </summary>
        bool TryGetInfo(string fileName, [NotNullWhen(true)] out FileInfo? info, [NotNullWhen(false)] out Exception? exception);
    }
}
