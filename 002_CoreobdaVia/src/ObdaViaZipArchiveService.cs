/*
 * Compresses the first of a list of file entries into GZip bytes held in memory. An empty list
 * yields a shared empty array, and entries after the first are dropped after a trace message.
 */
using System.Collections.Generic;
using System.Compatibilities;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    public class ObdaViaZipArchiveService : IObdaViaZipArchiveService
    {
        private static readonly byte[] EmptyBytes = InternalArray.Empty<byte>();
        private readonly IObdaViaLogger _logger;

        public ObdaViaZipArchiveService(IObdaViaLogger logger)
        {
            _logger = logger;
        }

        public byte[] Pack(IList<ObdaViaFileEntry> entries)
        {
            if (entries.Count == 0)
            {
                return EmptyBytes;
            }

            using var ms = new MemoryStream();
            // Any entry past index 0 is never written; only the trace records that more were
            // given.
            if (entries.Count > 1)
            {
                _logger.Trace("Actual platform does not support complex file archives");
            }

            // leaveOpen true keeps the memory stream readable after the GZip stream closes;
            // closing first writes the final compressed block, which ToArray must include.
            using (var archive = new GZipStream(ms, CompressionMode.Compress, true))
            {
                archive.Write(entries[0].Content, 0, entries[0].Content.Length);
                archive.Flush();
                archive.Close();
            }

            return ms.ToArray();
        }
    }
}
