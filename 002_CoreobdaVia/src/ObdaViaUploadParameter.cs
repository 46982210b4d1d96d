/*
 * Holds one named part of the upload as raw bytes and writes them out unchanged when the multipart
 * form is built.
 */
using System.IO;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    internal class ObdaViaUploadParameter : IObdaViaUploadParameter
    {
        private readonly byte[] _content;

        public ObdaViaUploadParameter(string key, byte[] content)
        {
            Key = key;
            _content = content;
        }

        public string Key { get; }

        public void Write(Stream stream)
        {
            stream.Write(_content, 0, _content.Length);
        }
    }
}
