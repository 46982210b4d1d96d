/*
 * Connection target settings: separate authentication and connection hosts, a port, a ForceIP flag
 * and the connection kind.
 */
namespace Core.Framework.Extension.Connection
{
    public interface IConnectionEndPoint
    {
        string AuthenticationHost { get; }

        string ConnectionHost { get; }

        int Port { get; }

        bool ForceIP { get; }

        ConnectionKind ConnectionKind { get; }
    }
}
