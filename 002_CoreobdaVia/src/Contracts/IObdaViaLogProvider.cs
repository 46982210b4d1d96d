/*
 * Contract that returns log files as a list of file entries.
 */
using System.Collections.Generic;

namespace Core.obdaVia.Contracts
{
    public interface IObdaViaLogProvider
    {
        List<ObdaViaFileEntry> GetLogs();
    }
}
