using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    public class ObdaViaHttpPostRequestService : IObdaViaHttpPostRequestService
    {
        /// <summary>
        /// Posts every parameter as one part of a multipart form, named by its key; a status other
        /// than success throws HttpRequestException. A null proxy leaves the system's default.
        /// </summary>
        public async Task UploadAsync(Uri uri, IEnumerable<IObdaViaUploadParameter> uploadParameters, CancellationToken cancellationToken, IWebProxy? proxy)
        {
            using var form = new MultipartFormDataContent();
            foreach (var parameter in uploadParameters)
            {
                using var content = new MemoryStream();
                parameter.Write(content);
                form.Add(new ByteArrayContent(content.ToArray()), parameter.Key);
            }

            using var handler = new HttpClientHandler();
            if (proxy != null)
            {
                handler.Proxy = proxy;
            }

            using var client = new HttpClient(handler);
            using var response = await client.PostAsync(uri, form, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
        }
    }
}
