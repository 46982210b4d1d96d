using System.IO.Pipes;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Threading.Pipes;

[Export(InstanceKind.SingleInstance, typeof(INamedPipeServerStreamFactory))]
internal sealed class NamedPipeServerStreamFactory : INamedPipeServerStreamFactory
{
    private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(NamedPipeServerStreamFactory));

    public NamedPipeServerStream Create(string pipeName, PipeDirection direction)
    {
        Logger.Debug($"PipeName: {pipeName}");

        // One server instance per name, so a second one on the same name throws IOException; zero
        // buffer sizes leave sizing to the OS.
        return new NamedPipeServerStream(pipeName, direction, 1,
                                         PipeTransmissionMode.Byte, PipeOptions.WriteThrough | PipeOptions.Asynchronous, 0, 0);
    }
}
