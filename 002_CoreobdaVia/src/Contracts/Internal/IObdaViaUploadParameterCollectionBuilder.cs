/*
 * Internal contract that accumulates string properties, log files and state files, then yields
 * them all as upload parameters.
 */
using System.Collections.Generic;

namespace Core.obdaVia.Contracts.Internal
{
    internal interface IObdaViaUploadParameterCollectionBuilder
    {
        void AddProperty(string key, string value);
        void AddLog(ObdaViaFileEntry fileEntry);
        void AddState(ObdaViaFileEntry fileEntry);
        IEnumerable<IObdaViaUploadParameter> Build();
    }
}
