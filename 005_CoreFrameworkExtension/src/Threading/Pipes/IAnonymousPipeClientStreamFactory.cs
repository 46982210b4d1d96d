/*
 * Contract for opening an anonymous pipe client from a handle string.
 */
using System.IO.Pipes;

namespace Core.Framework.Extension.Threading.Pipes;

public interface IAnonymousPipeClientStreamFactory
{
    AnonymousPipeClientStream Create(string pipeHandleAsString, PipeDirection direction);
}
