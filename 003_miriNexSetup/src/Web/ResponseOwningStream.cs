/*
 * Wraps an HTTP response body stream so that whoever receives the stream also owns the response
 * message and the request scope that produced it. Every stream member forwards to the content
 * stream unchanged. Only disposal adds behaviour: it releases all three objects in one call.
 */
using System;
using System.IO;
using System.Net.Http;

namespace miriNex.Setup.Web
{
    internal sealed class ResponseOwningStream : Stream
    {
        private readonly Stream _contentStream;
        private readonly HttpResponseMessage _response;
        private readonly IDisposable _requestScope;

        public ResponseOwningStream(Stream contentStream, HttpResponseMessage response, IDisposable requestScope)
        {
            _contentStream = contentStream;
            _response = response;
            _requestScope = requestScope;
        }

        public override bool CanRead => _contentStream.CanRead;

        public override bool CanSeek => _contentStream.CanSeek;

        public override bool CanWrite => _contentStream.CanWrite;

        public override long Length => _contentStream.Length;

        public override long Position
        {
            get => _contentStream.Position;
            set => _contentStream.Position = value;
        }

        public override void Flush()
        {
            _contentStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _contentStream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _contentStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _contentStream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _contentStream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The body stream is closed first, then the response that produced it, and the
                // request scope last. Once the wrapper has been handed out, disposing it is what
                // releases the response and the scope. Calling Dispose without disposing set
                // releases none of them.
                _contentStream.Dispose();
                _response.Dispose();
                _requestScope.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
