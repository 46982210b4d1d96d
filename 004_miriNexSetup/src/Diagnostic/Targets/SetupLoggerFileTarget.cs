/*
 * Appends each log message as a line to one file, opening the file on the first push rather than
 * at construction. Once disposed, the target drops any further pushes. The writer is closed only
 * if it was ever opened.
 */
using System;
using System.IO;
using System.Text;

namespace miriNex.Setup.Diagnostic.Targets
{
    /// <remarks>
    /// Uses FileOptions.WriteThrough | FileOptions.SequentialScan for access 
    /// https://msdn.microsoft.com/en-us/library/system.io.fileoptions(v=vs.110).aspx
    /// </remarks>
    public class SetupLoggerFileTarget : ISetupLoggerTarget, IDisposable
    {
        private readonly string _filePath;
        private readonly Lazy<StreamWriter> _innerWriter;
        private bool _isDisposed;

        public SetupLoggerFileTarget(string filePath)
        {
            _filePath = filePath;
            // Lazy defers opening, so a target that never logs never creates or holds the file.
            _innerWriter = new Lazy<StreamWriter>(GetFileStream);
        }

        public void Push(string message)
        {
            if (_isDisposed)
                return;

            _innerWriter.Value.WriteLine(message);
        }

        /// <summary>
        /// Append mode creates the file if it is missing and keeps existing content. FileShare.Read
        /// lets others read the file while it is open, and AutoFlush pushes each line out
        /// immediately.
        /// </summary>
        private StreamWriter GetFileStream() =>
            new StreamWriter(
                new FileStream(
                    _filePath,
                    FileMode.Append,
                    FileAccess.Write,
                    FileShare.Read,
                    4096,
                    FileOptions.WriteThrough | FileOptions.SequentialScan), Encoding.UTF8, 4096)
						{
							AutoFlush = true
						};

        public void Dispose()
        {
            _isDisposed = true;

            // Checking IsValueCreated avoids opening the file just to close it.
            if (_innerWriter.IsValueCreated)
                _innerWriter.Value.Dispose();
        }
    }
}
