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

        // Allows as many server instances per name as the system permits; zero buffer sizes leave
        // sizing to the OS.
        return new NamedPipeServerStream(pipeName, direction, NamedPipeServerStream.MaxAllowedServerInstances,
                                         PipeTransmissionMode.Byte, PipeOptions.WriteThrough, 0, 0);
    }
}
