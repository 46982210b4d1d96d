/*
 * Contract for uploading a sequence of keyed parameters to a URI, cancellable, with a proxy that
 * may be null.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaHttpPostRequestService
    {
        Task UploadAsync(System.Uri uri, IEnumerable<IObdaViaUploadParameter> uploadParameters, CancellationToken cancellationToken, IWebProxy? proxy);
    }
}
