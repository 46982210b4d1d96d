using System.Collections.Generic;
using System.IO;

namespace Core.Framework.Extension.Reporting
{
    /// <summary>
    /// Writes comma-separated rows; the Stream forms close the stream when done.
    /// </summary>
    public interface ICsvFileWriter
    {
        void Write(Stream file, IEnumerable<string> headers, IEnumerable<IEnumerable<object>> rows);

        void WriteRow(Stream file, IEnumerable<string> row);

        void WriteRow(TextWriter writer, IEnumerable<object> row);
    }
}
