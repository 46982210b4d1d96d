/*
 * Contract for creating an anonymous pipe server in a given direction.
 */
using System.IO.Pipes;

namespace Core.Framework.Extension.Threading.Pipes;

public interface IAnonymousPipeServerStreamFactory
{
    AnonymousPipeServerStream Create(PipeDirection direction);
}
