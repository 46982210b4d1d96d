/*
 * Collects the parts of one report upload. Properties and state entries become parts at once, in
 * call order. Log entries are only kept until Build, which packs them all through the zip service
 * into a single part placed after every other. With no logs, Build returns the parts without a log
 * part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    internal class ObdaViaUploadParameterCollectionBuilder : IObdaViaUploadParameterCollectionBuilder
    {
        private readonly IObdaViaZipArchiveService _zipArchiveService;
        private readonly List<IObdaViaUploadParameter> _parameters = new List<IObdaViaUploadParameter>();
        private readonly List<ObdaViaFileEntry> _logs = new List<ObdaViaFileEntry>();

        public ObdaViaUploadParameterCollectionBuilder(IObdaViaZipArchiveService zipArchiveService)
        {
            _zipArchiveService = zipArchiveService;
        }

        /// <summary>
        /// A null value adds nothing.
        /// </summary>
        public void AddProperty(string key, string value)
        {
            if (value != null)
            {
                _parameters.Add(new ObdaViaUploadParameter(key, Encoding.UTF8.GetBytes(value)));
            }
        }

        public void AddLog(ObdaViaFileEntry fileEntry)
        {
            _logs.Add(fileEntry);
        }

        public void AddState(ObdaViaFileEntry fileEntry)
        {
            // Every state entry goes under the same key, so the form carries one part for each
            // entry.
            _parameters.Add(new ObdaViaUploadParameter(ObdaViaReportKeys.ApplicationState, fileEntry.Content));
        }

        /// <summary>
        /// The logs go last, packed by the zip service into one compressed log.
        /// </summary>
        public IEnumerable<IObdaViaUploadParameter> Build()
        {
            // No logs means no compressed log part, so the zip service is never called with an
            // empty list.
            return _logs.Count == 0
                ? _parameters
                : _parameters.Append(new ObdaViaUploadParameter(ObdaViaReportKeys.CompressedLog, _zipArchiveService.Pack(_logs)));
        }
    }
}
