/*
 * Creates the server end of an anonymous pipe with an inheritable handle, so that a child process
 * can open the client end.
 */
using System.IO;
using System.IO.Pipes;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Threading.Pipes;

[Export(InstanceKind.SingleInstance, typeof(IAnonymousPipeServerStreamFactory))]
internal sealed class AnonymousPipeServerStreamFactory : IAnonymousPipeServerStreamFactory
{
    public AnonymousPipeServerStream Create(PipeDirection direction)
    {
        return new (direction, HandleInheritability.Inheritable);
    }
}
