using System.IO.Pipes;

namespace Core.Framework.Extension.Threading.Pipes
{
    /// <summary>
    /// With maxNumberOfServerInstances set to 1, creating a second server on the same formatted
    /// name while the first is open throws IOException.
    /// </summary>
    public interface INamedPipeServerStreamFactory
    {
        /// <summary>
        /// Internally calls a NamedPipeServerStream constuctor: NamedPipeStream(String, PipeDirection, Int32, PipeTransmissionMode, PipeOptions, Int32, Int32)
        /// Async: PipeOptions.Asynchronous
        /// No concurrent: maxNumberOfServerInstances = 1
        /// Buffers: unlimited, default (for CoreFx).
        /// </summary>
        /// <param name="pipeName">Correct pipe name will allow to distinquish clients for both client and server instances.
        /// NOTE: callers format pipeName as "pipeName_$Guid$"; it is used unchanged, so that clients can connect by it.
        /// </param>
        NamedPipeServerStream Create(string pipeName, PipeDirection direction);
    }
}
