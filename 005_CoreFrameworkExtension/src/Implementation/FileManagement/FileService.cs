/*
 * Wraps System.IO file operations behind IFileService, with two forms of each operation. The plain
 * methods call File, FileStream or FileInfo directly and let exceptions propagate. The Try methods
 * call the matching plain method, catch any exception, log it through HandleException, return it
 * through the out parameter and return false; on success the out exception is null. The exclusive
 * reads and writes hand a local function, the file name and ReadWriteTimeout to the injected mutex
 * service, and raise an IOException when it reports failure or yields no result. Overloads without
 * an Encoding pass Encoding.Default, whose value depends on the runtime.
 */
namespace Core.Framework.Extension.Implementation.FileManagement
{
    using Core.Autofac.Extension;
    using Core.Framework.Extension.Application.Instrumentation.Log;
    using Extensions;
    using Core.Framework.Extension.FileManagement;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// The attribute exports this class under IFileService with InstanceKind.Singleton, so one
    /// instance may serve every caller; apart from the readonly fields below, the class holds no
    /// state between calls.
    /// </summary>
    [ExportAttribute(InstanceKind.Singleton, new Type[] { typeof(IFileService) })]
    public sealed class FileService(IMutexService mutexService) : IFileService
    {
        // Buffer size in bytes, used only by Create.
        private const int DefaultBufferSize = 4096;
        // Used only by Create, so streams it returns support asynchronous I/O and hint
        // forward-only access; synchronous calls on them still work.
        private static readonly FileOptions SequentialAsyncFileOptions = FileOptions.Asynchronous | FileOptions.SequentialScan;
        // Used only by HandleException.
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger("FileService");
        // Passed to the mutex service by each of the four exclusive read and write methods as the
        // limit on obtaining exclusive access.
        private static readonly TimeSpan ReadWriteTimeout = 5.Seconds();

        // Used only by the exclusive methods; the plain methods do no locking.
        private readonly IMutexService _mutexService = mutexService;

        // The exception is discarded, so the caller sees only the result; the failure is still
        // logged.
        public bool TryDelete(string fileName) => TryDelete(fileName, out var _);

        public bool TryDelete(IReadOnlyCollection<string> fileNames) => TryDelete(fileNames, out var _);

        public bool TryWrite(string fileName, byte[] content, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Write(fileName, content);
            }
            catch (Exception e)
            {
                // Logging happens before the exception is handed back, so a failure is recorded
                // even when the caller ignores the out value.
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryWrite(string fileName, Stream stream, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Write(fileName, stream);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryAppendText(string fileName, string content, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                AppendText(fileName, content);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryDelete(string fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Delete(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        // Delete walks the collection in order and stops at the first file that throws, so earlier
        // files are already gone, later ones are not attempted, and only that first exception is
        // returned.
        public bool TryDelete(IReadOnlyCollection<string> fileNames, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Delete(fileNames);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        // Passes overwrite false, so an existing target makes File.Move throw and this returns
        // false.
        public bool TryMove(string sourceFileName, string targetFileName, [NotNullWhen(false)] out Exception? exception) => TryMove(sourceFileName, targetFileName, false, out exception);

        public bool TryCopy(string sourceFileName, string targetFileName, bool overwrite, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Copy(sourceFileName, targetFileName, overwrite);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        // Passes overwrite false, so an existing target makes File.Copy throw and this returns
        // false.
        public bool TryCopy(string sourceFileName, string targetFileName, [NotNullWhen(false)] out Exception? exception) => TryCopy(sourceFileName, targetFileName, false, out exception);

        // A missing file does not make this return false, because File.GetLastWriteTime returns a
        // fixed sentinel time rather than throwing.
        public bool TryGetModifiedDate(string fileName, [NotNullWhen(true)] out DateTime? modifiedDate, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                modifiedDate = GetModifiedDate(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                // For DateTime? the default is null, which matches the NotNullWhen(true) contract
                // on the false path.
                modifiedDate = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryGetModifiedDateUtc(string fileName, [NotNullWhen(true)] out DateTime? modifiedDateUtc, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                modifiedDateUtc = GetModifiedDateUtc(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                modifiedDateUtc = default;
                return false;
            }

            exception = null;
            return true;
        }

        // On success the caller owns the returned stream and must dispose it to release the file
        // handle.
        public bool TryCreate(string fileName, [NotNullWhen(true)] out Stream? stream, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                stream = Create(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                stream = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryGetUniqueName(string newPath, [NotNullWhen(true)] out string? uniqueName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                uniqueName = GetUniqueName(newPath);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                uniqueName = default;
                return false;
            }

            exception = null;
            return true;
        }

        // Returns true or false from File.Exists, and null only when an exception was caught,
        // which lets callers tell an error apart from a missing file.
        public bool? Exists(string fileName, out Exception? exception)
        {
            // Assigned up front so the out parameter is set on the success return inside the try.
            exception = null;
            try
            {
                // With one argument this resolves to the private Exists overload, not back to this
                // method.
                return Exists(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return default;
            }
        }

        // A failure to obtain exclusive access reaches the caller as the IOException thrown by
        // WriteExclusive.
        public bool TryWriteBytesExclusive(string fileName, byte[] bytes, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                WriteExclusive(fileName, bytes);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryReadAllBytes(string fileName, [NotNullWhen(true)] out byte[]? bytes, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                bytes = ReadAllBytes(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                bytes = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryReadAllBytesExclusive(string fileName, [NotNullWhen(true)] out byte[]? bytes, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                bytes = ReadAllBytesExclusive(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                bytes = default;
                return false;
            }

            exception = null;
            return true;
        }

        // On success the caller owns the stream; File.OpenRead allows other handles to read the
        // file but not to write it.
        public bool TryOpenRead(string fileName, [NotNullWhen(true)] out Stream? stream, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                stream = OpenRead(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                stream = default;
                return false;
            }

            exception = null;
            return true;
        }

        // Unlike TryOpenRead, the stream is opened with FileShare.ReadWrite, so it can be opened
        // even while another handle is writing the file.
        public bool TryOpenReadWithShare(string fileName, [NotNullWhen(true)] out Stream? stream, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                stream = OpenReadWithShare(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                stream = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryReadAllText(string fileName, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception) => TryReadAllText(fileName, Encoding.Default, out text, out exception);

        public bool TryReadAllText(string fileName, Encoding encoding, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                text = ReadAllText(fileName, encoding);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                text = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryReadAllTextExclusive(string fileName, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception) => TryReadAllTextExclusive(fileName, Encoding.Default, out text, out exception);

        public bool TryReadAllTextExclusive(string fileName, Encoding encoding, [NotNullWhen(true)] out string? text, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                text = ReadAllTextExclusive(fileName, encoding);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                text = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryWriteTextExclusive(string fileName, string content, [NotNullWhen(false)] out Exception? exception) => TryWriteTextExclusive(fileName, content, Encoding.Default, out exception);

        public bool TryWriteTextExclusive(string fileName, string content, Encoding encoding, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                WriteExclusive(fileName, content, encoding);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryWrite(string fileName, string content, [NotNullWhen(false)] out Exception? exception) => TryWrite(fileName, content, Encoding.Default, out exception);

        public bool TryWrite(string fileName, string content, Encoding encoding, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Write(fileName, content, encoding);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryReadLines(string fileName, [NotNullWhen(true)] out IEnumerable<string>? lines, [NotNullWhen(false)] out Exception? exception) => TryReadLines(fileName, Encoding.Default, out lines, out exception);

        // File.ReadLines yields lines as the caller enumerates, so read errors raised during
        // enumeration happen after this method has returned and are not caught, logged or reported
        // here.
        public bool TryReadLines(string fileName, Encoding encoding, [NotNullWhen(true)] out IEnumerable<string>? lines, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                lines = ReadLines(fileName, encoding);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                lines = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TrySetModifiedDate(string fileName, DateTime dateTime, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                SetModifiedDate(fileName, dateTime);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryGetEncodedName(string fileName, [NotNullWhen(true)] out string? encodedName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                encodedName = GetEncodedName(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                encodedName = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryHide(string fileName, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Hide(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryGetSize(string fileName, [NotNullWhen(true)] out long? size, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                size = GetSize(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                size = default;
                return false;
            }

            exception = null;
            return true;
        }

        public bool TryGetInfo(string fileName, [NotNullWhen(true)] out FileInfo? info, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                info = GetInfo(fileName);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                info = default;
                return false;
            }

            exception = null;
            return true;
        }

        // With overwrite true, Move deletes an existing target before moving; see Move for the
        // rule on identical paths.
        public bool TryMove(string sourceFileName, string targetFileName, bool overwrite, [NotNullWhen(false)] out Exception? exception)
        {
            try
            {
                Move(sourceFileName, targetFileName, overwrite);
            }
            catch (Exception e)
            {
                HandleException(e);

                exception = e;
                return false;
            }

            exception = null;
            return true;
        }

        public void Write(string fileName, Stream stream)
        {
            // Rewinds so the whole stream is written even after the caller has read it; a stream
            // that cannot seek throws here, before the file is opened.
            stream.Seek(0, SeekOrigin.Begin);
            // FileMode.Create truncates an existing file, so it ends up holding exactly the bytes
            // copied from the stream.
            using var fileStream = new FileStream(fileName, FileMode.Create);
            stream.CopyTo(fileStream);
        }

        public void Write(string fileName, byte[] content)
        {
            // Creates the file or overwrites it completely.
            File.WriteAllBytes(fileName, content);
        }

        public void AppendText(string fileName, string content)
        {
            // File.AppendText creates the file if it is missing and writes UTF-8; disposing the
            // writer at the end of the method flushes the text.
            using var sw = File.AppendText(fileName);
            sw.Write(content);
        }

        public void Delete(string fileName) => File.Delete(fileName);

        // File.Delete does not throw for a file that does not exist, so missing names are skipped
        // silently; any other failure stops the loop.
        public void Delete(IReadOnlyCollection<string> fileNames)
        {
            foreach (var fileName in fileNames)
            {
                Delete(fileName);
            }
        }

        public void Move(string sourceFileName, string targetFileName, bool overwrite)
        {
            // The two-argument File.Move throws if the target exists, so with overwrite the target
            // is deleted first. The exact, case-sensitive string comparison keeps the source from
            // being deleted when both names are the same, e.g. Move("a.txt", "a.txt", true) skips
            // the delete and lets File.Move handle it.
            if (overwrite
                && File.Exists(targetFileName)
                && !targetFileName.Equals(sourceFileName))
            {
                File.Delete(targetFileName);
            }
            File.Move(sourceFileName, targetFileName);
        }

        // Without overwrite, an existing target makes File.Copy throw.
        public void Copy(string sourceFileName, string targetFileName, bool overwrite) => File.Copy(sourceFileName, targetFileName, overwrite);

        public DateTime GetModifiedDate(string fileName) => File.GetLastWriteTime(fileName);

        public DateTime GetModifiedDateUtc(string fileName) => File.GetLastWriteTimeUtc(fileName);

        public void SetModifiedDate(string fileName, DateTime dateTime) => File.SetLastWriteTime(fileName, dateTime);

        // File.Create truncates an existing file; the returned stream is open for reading and
        // writing and must be disposed by the caller.
        public Stream Create(string fileName) => File.Create(fileName, DefaultBufferSize, SequentialAsyncFileOptions);

        // Appends a counter in parentheses before the extension until the name is free. For
        // example, if "dir/report.txt" and "dir/report(1).txt" exist, the loop tries
        // "report(1).txt" and then "report(2).txt" and returns "dir/report(2).txt". A free path is
        // returned unchanged.
        public string GetUniqueName(string newPath)
        {
            var fileCount = 1;
            var uniqueFileName = newPath;
            var newFileNameWithoutExtension = Path.GetFileNameWithoutExtension(newPath);
            // A bare name such as "report.txt" yields an empty directory, not null, and
            // Path.Combine then returns just the new name. Only a root path such as "C:\" gives
            // null and throws here.
            var newFileDirectoryName = Path.GetDirectoryName(newPath) ?? throw new ArgumentException("DirectoryName is null");
            var newFileExtension = Path.GetExtension(newPath);
            // The loop has no upper bound and checks the original path first; the counter starts
            // at 1 and increases once per taken name.
            while (Exists(uniqueFileName))
            {
                var newNameWithCount = newFileNameWithoutExtension + "({0})".Format(fileCount++);
                uniqueFileName = Path.Combine(newFileDirectoryName, newNameWithCount + newFileExtension);
            }

            return uniqueFileName;
        }

        private bool Exists(string fileName) => File.Exists(fileName);

        // Same effect as Write(string, byte[]).
        public void WriteAllBytes(string fileName, byte[] bytes) => File.WriteAllBytes(fileName, bytes);

        public byte[] ReadAllBytes(string fileName) => File.ReadAllBytes(fileName);

        public byte[] ReadAllBytesExclusive(string fileName)
        {
            // The result counts only when the mutex service reports success and the delegate
            // produced a non-null array; otherwise the IOException below is thrown.
            if (_mutexService.TryInvokeExclusive(
                    fileName,
                    Read,
                    ReadWriteTimeout,
                    out var bytes)
                && bytes is not null)
            {
                return bytes;
            }

            // The thrown IOException carries only the file name and no inner exception.
            throw new IOException($"Cannot read file {fileName}");

            // Local function capturing fileName, passed as the delegate the mutex service runs.
            byte[] Read() => File.ReadAllBytes(fileName);
        }

        // Fails with an IOException when the mutex service returns false, which covers the case
        // where it cannot obtain access within ReadWriteTimeout.
        public void WriteExclusive(string fileName, byte[] bytes)
        {
            if (_mutexService.TryInvokeExclusive(
                    fileName,
                    Write,
                    ReadWriteTimeout))
            {
                return;
            }

            throw new IOException($"Cannot write file {fileName}");

            void Write() => File.WriteAllBytes(fileName, bytes);
        }

        public Stream OpenRead(string fileName) => File.OpenRead(fileName);

        // FileShare.ReadWrite lets other handles read and write the file while this stream is
        // open, and lets this open succeed while they hold it.
        public Stream OpenReadWithShare(string fileName) => File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

        // File.ReadAllText detects a byte order mark and otherwise decodes as UTF-8.
        public string ReadAllText(string fileName) => File.ReadAllText(fileName);

        public string ReadAllText(string fileName, Encoding encoding) => File.ReadAllText(fileName, encoding);

        // Same scheme as ReadAllBytesExclusive: the text counts only when the mutex service
        // succeeds and returns a non-null string.
        public string ReadAllTextExclusive(string fileName, Encoding encoding)
        {
            if (_mutexService.TryInvokeExclusive(
                    fileName,
                    Read,
                    ReadWriteTimeout,
                    out var text)
                && text is not null)
            {
                return text;
            }

            throw new IOException($"Cannot read file {fileName}");

            string Read() => File.ReadAllText(fileName, encoding);
        }

        // Same scheme as the byte-array WriteExclusive, but writes the content with the given
        // encoding.
        public void WriteExclusive(string fileName, string content, Encoding encoding)
        {
            if (_mutexService.TryInvokeExclusive(
                    fileName,
                    Write,
                    ReadWriteTimeout))
            {
                return;
            }

            throw new IOException($"Cannot write file {fileName}");

            void Write() => File.WriteAllText(fileName, content, encoding);
        }

        public void Write(string fileName, string content, Encoding encoding) => File.WriteAllText(fileName, content, encoding);

        public IEnumerable<string> ReadLines(string fileName) => File.ReadLines(fileName);

        public IEnumerable<string> ReadLines(string fileName, Encoding encoding) => File.ReadLines(fileName, encoding);

        // Replaces each character that is invalid in a file name with '%' followed by its code as
        // three decimal digits; for example '?' (63) becomes "%063". The set comes from the
        // platform, so on Unix only '/' is replaced, giving "%047". Replacements hold only '%' and
        // digits, which are not in the set, so later passes never touch earlier replacements.
        public string GetEncodedName(string fileName)
        {
            // The NUL character is excluded from the set and is left in the name unchanged.
            var invalidFileNameChars = Path
                .GetInvalidFileNameChars()
                .Except(['\0']);

            foreach (var badChar in invalidFileNameChars)
            {
                fileName = fileName.Replace(badChar.ToString(), string.Format("%{0:D3}", (byte)badChar));
            }

            return fileName;
        }

        public void Hide(string fileName)
        {
            // A null or empty name, or a file that does not exist, returns without any change or
            // error.
            if (fileName is not { Length: > 0 } || !Exists(fileName))
            {
                return;
            }

            // Combining with the current attributes keeps flags such as ReadOnly and adds only
            // Hidden.
            File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.Hidden);
        }

        // FileInfo.Length throws FileNotFoundException when the file is missing, so TryGetSize
        // then returns false.
        public long GetSize(string fileName) => new FileInfo(fileName).Length;

        // Building a FileInfo does not touch the disk, so TryGetInfo succeeds for a missing file
        // and fails only on an invalid path.
        private static FileInfo GetInfo(string fileName) => new(fileName);

        // Logs at Info level and does not rethrow; each Try caller then returns the exception
        // itself.
        private static void HandleException(Exception exception)
        {
            Logger.Info(exception);
        }
    }
}
