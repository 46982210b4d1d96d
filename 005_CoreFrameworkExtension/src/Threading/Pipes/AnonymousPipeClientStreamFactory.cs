/*
 * Opens the client end of an anonymous pipe from a handle string and a direction. It is registered
 * as a single shared instance.
 */
using System.IO.Pipes;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Threading.Pipes;

[Export(InstanceKind.SingleInstance, typeof(IAnonymousPipeClientStreamFactory))]
internal sealed class AnonymousPipeClientStreamFactory : IAnonymousPipeClientStreamFactory
{
    public AnonymousPipeClientStream Create(string pipeHandleAsString, PipeDirection direction)
    {
        return new (direction, pipeHandleAsString);
    }
}
