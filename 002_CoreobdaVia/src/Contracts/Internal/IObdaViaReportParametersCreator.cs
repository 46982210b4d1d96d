/*
 * Contract that turns a report's title, description, contact email, crash flag, id, exception, log
 * and state entries into upload parameters.
 */
using System;
using System.Collections.Generic;

namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaReportParametersCreator
    {
        ICollection<IObdaViaUploadParameter> BuildParameters(string title, string? description, string? contactEmail, bool isCrash, Guid reportId, Exception? exception,
            ICollection<ObdaViaFileEntry>? logEntries, ICollection<ObdaViaFileEntry>? stateEntries);
    }
}
