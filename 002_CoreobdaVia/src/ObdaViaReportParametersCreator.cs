/*
 * Turns one report into the list of multipart upload parameters that the HTTP service posts. The
 * injected providers supply machine, product, OS, time zone and memory facts. Each value is added
 * as a property under its report key through a fresh collection builder, which drops null values,
 * keeps each state entry as its own part and packs all log entries into one compressed part at the
 * end. A thread violation flagged by the diagnostic service is appended to the description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;
using Core.obdaVia.Extensions;

namespace Core.obdaVia
{
    public class ObdaViaReportParametersCreator : IObdaViaReportParametersCreator
    {
        private const string ThreadViolationInAutomateNote = "A thread violation happened in Automate.";
        private readonly string _applicationType;
        private readonly IObdaViaProductInfoProvider _productInfoProvider;
        private readonly IObdaViaMachineIdProvider _machineIdProvider;
        private readonly IObdaViaMemoryStatusService _memoryStatusService;
        private readonly IObdaViaTimeZoneInfoProvider _timeZoneInfoProvider;
        private readonly IObdaViaZipArchiveService _zipArchiveService;
        private readonly IObdaViaOperationSystemInfoProvider _operationSystemInfoProvider;
        private readonly IObdaViaAutomateDiagnosticService _automateDiagnosticService;

        public ObdaViaReportParametersCreator(
            string applicationType,
            IObdaViaProductInfoProvider productInfoProvider,
            IObdaViaMachineIdProvider machineIdProvider,
            IObdaViaMemoryStatusService memoryStatusService,
            IObdaViaTimeZoneInfoProvider timeZoneInfoProvider,
            IObdaViaZipArchiveService zipArchiveService,
            IObdaViaOperationSystemInfoProvider operationSystemInfoProvider,
            IObdaViaAutomateDiagnosticService automateDiagnosticService)
        {
            _applicationType = applicationType;
            _productInfoProvider = productInfoProvider;
            _machineIdProvider = machineIdProvider;
            _memoryStatusService = memoryStatusService;
            _timeZoneInfoProvider = timeZoneInfoProvider;
            _zipArchiveService = zipArchiveService;
            _operationSystemInfoProvider = operationSystemInfoProvider;
            _automateDiagnosticService = automateDiagnosticService;
        }

        /// <summary>
        /// The keys already carry their numbers, so they are used as they are. Null values are left
        /// out.
        /// </summary>
        public ICollection<IObdaViaUploadParameter> BuildParameters(string title, string? description, string? contactEmail, bool isCrash, Guid reportId, Exception? exception,
            ICollection<ObdaViaFileEntry>? logEntries, ICollection<ObdaViaFileEntry>? stateEntries)
        {
            if (_automateDiagnosticService.IsThreadViolationInAutomateHappened)
            {
                // The note goes after any existing description, separated by a line break.
                description = string.Join(Environment.NewLine, new[] { description, ThreadViolationInAutomateNote }.WhereNotNull());
            }

            // A new builder is made for each call, because the builder keeps the parts it collects
            // and has no reset.
            var builder = new ObdaViaUploadParameterCollectionBuilder(_zipArchiveService);
            builder.AddProperty(ObdaViaReportKeys.Subject, title);
            builder.AddProperty(ObdaViaReportKeys.Description, description);
            // The exception's full text, stack trace included, is sent; with no exception the
            // property is left out.
            builder.AddProperty(ObdaViaReportKeys.Exception, exception?.ToString());
            builder.AddProperty(ObdaViaReportKeys.Windows, _operationSystemInfoProvider.FriendlyName);
            builder.AddProperty(ObdaViaReportKeys.TimeZone, _timeZoneInfoProvider.LocalComputerTimeZone);
            // Sent as text such as "350 MB / 16384 MB": the working set first, then the total
            // available memory.
            builder.AddProperty(ObdaViaReportKeys.Memory,
                $"{_memoryStatusService.GetWorkingSetInMegabytes()} MB / {_memoryStatusService.GetTotalDeviceMemoryInMegabytes()} MB");
            builder.AddProperty(ObdaViaReportKeys.ContactEmail, contactEmail);
            // bool.ToString gives "True" or "False".
            builder.AddProperty(ObdaViaReportKeys.IsCrash, isCrash.ToString());
            builder.AddProperty(ObdaViaReportKeys.ReportId, reportId.ToString());
            builder.AddProperty(ObdaViaReportKeys.AppType, _applicationType);
            // The type comes from the final crash flag, which SendAsync has already cleared for a
            // report-only exception.
            builder.AddProperty(ObdaViaReportKeys.ReportType, GetReportType(title, isCrash));
            builder.AddProperty(ObdaViaReportKeys.AppBrand, _productInfoProvider.BrokerName);
            builder.AddProperty(ObdaViaReportKeys.AppVersionFull, _productInfoProvider.ThreeComponentVersion);
            builder.AddProperty(ObdaViaReportKeys.AppVersionShort, _productInfoProvider.TwoComponentVersion);
            builder.AddProperty(ObdaViaReportKeys.AppBuildRevision, _productInfoProvider.RevisionNumber);
            builder.AddProperty(ObdaViaReportKeys.MachineId, _machineIdProvider.Id);

            // Null log or state collections add no parts.
            foreach (var logEntry in logEntries ?? new List<ObdaViaFileEntry>())
            {
                builder.AddLog(logEntry);
            }

            foreach (var stateEntry in stateEntries ?? new List<ObdaViaFileEntry>())
            {
                builder.AddState(stateEntry);
            }

            // ToList runs the builder's sequence once, so the caller gets a fixed list.
            return builder.Build().ToList();
        }

        /// <summary>
        /// A crash wins over the title. Otherwise, a title that starts with the troubleshooting
        /// prefix, compared ordinally, marks a troubleshooting report, and any other title marks an
        /// error.
        /// </summary>
        private static string GetReportType(string title, bool isCrash)
        {
            if (isCrash)
            {
                return ObdaViaConstants.ReportType.Crash;
            }

            return title.StartsWith(ObdaViaConstants.TroubleshootingTitlePrefix, StringComparison.Ordinal)
                ? ObdaViaConstants.ReportType.Troubleshooting
                : ObdaViaConstants.ReportType.Error;
        }
    }
}
