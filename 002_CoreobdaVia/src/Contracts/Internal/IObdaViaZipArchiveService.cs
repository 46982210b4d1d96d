/*
 * Contract that packs a list of file entries into bytes.
 */
using System.Collections.Generic;

namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaZipArchiveService
    {
        byte[] Pack(IList<ObdaViaFileEntry> entries);
    }
}
